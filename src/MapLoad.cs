using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the map once the map scene is loaded, then places the avatar, the friends and the blockers
/// </summary>
public class MapLoad : MonoBehaviour
{
    private IEnumerator Load()
    {
        // Every object of the scene runs its Start first.
        yield return null;

        ActualMap map = MapSceneController.Instance.Map;

        yield return map.StartCoroutine(map.ShowCoroutine());
        yield return map.StartCoroutine(map.DelayedOnAfterShow());
    }

    private void Start()
    {
        StartCoroutine(Load());
    }
}
