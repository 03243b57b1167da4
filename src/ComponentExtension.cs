using UnityEngine;

public static class ComponentExtension
{
    /// <summary>The component of type T on the same object, added when there is none.</summary>
    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        T existing = component.GetComponent<T>();
        return existing != null ? existing : component.gameObject.AddComponent<T>();
    }
}
