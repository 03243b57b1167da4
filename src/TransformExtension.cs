/*
 * Extension methods that change one component of a transform's world or local position, scale or
 * Euler rotation by reading the Vector3, building a new one with the single field replaced and
 * assigning it back. Because these properties return copies, the whole vector has to be written
 * back. The search methods go down through children depth first or up through the parent chain,
 * and return null when nothing matches. The destroy methods go over the direct children and
 * destroy them either at once or at the end of the frame.
 */
using UnityEngine;

/// <summary>
/// Sets one coordinate of a transform's position, scale or rotation, and finds or clears children and parents.
/// </summary>
public static class TransformExtension
{
    public static void SetX(this Transform transform, float x)
    {
        // Transform.position hands back a copy, so setting p.x alone would leave the transform
        // unmoved; the rebuilt vector must be assigned back.
        Vector3 p = transform.position;
        transform.position = new Vector3(x, p.y, p.z);
    }

    public static void SetY(this Transform transform, float y)
    {
        Vector3 p = transform.position;
        transform.position = new Vector3(p.x, y, p.z);
    }

    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 p = transform.localPosition;
        // Works in the parent's space, unlike SetX, so a child at local x 2 under a parent at
        // world x 10 sits at world x 12.
        transform.localPosition = new Vector3(x, p.y, p.z);
    }

    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, z);
    }

    public static void SetLocalPosition(this Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    public static void SetLocalScale(this Transform transform, float x, float y)
    {
        // Keeps the current z scale, so (2, 3) on a scale of (1, 1, 5) gives (2, 3, 5).
        transform.localScale = new Vector3(x, y, transform.localScale.z);
    }

    public static void SetLocalScale(this Transform transform, float x, float y, float z)
    {
        transform.localScale = new Vector3(x, y, z);
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(x, s.y, s.z);
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x, y, s.z);
    }

    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x, s.y, z);
    }

    public static void SetEulerZ(this Transform transform, float z)
    {
        // eulerAngles is read back in Unity's normalised form (0 to 360), so x and y are kept as
        // Unity reports them now, not as they were last set.
        Vector3 e = transform.eulerAngles;
        transform.eulerAngles = new Vector3(e.x, e.y, z);
    }

    public static void SetLocalEulerZ(this Transform transform, float z)
    {
        Vector3 e = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(e.x, e.y, z);
    }

    /// <summary>The first descendant with that name, searched depth first.</summary>
    public static Transform FindChildByName(this Transform transform, string name)
    {
        // Iterating a Transform yields its direct children in order, and each child's subtree is
        // searched before the next sibling, so a grandchild under the first child wins over a
        // second child with the same name.
        foreach (Transform child in transform)
        {
            if (child.name == name)
                return child;
            Transform found = child.FindChildByName(name);
            if (found != null)
                return found;
        }
        // Reached when no descendant matches, including when there are no children; the transform
        // itself is never compared.
        return null;
    }

    /// <summary>The nearest ancestor (not the transform itself) that has a T.</summary>
    public static T FindParent<T>(this Transform transform) where T : Component
    {
        // Starts at the parent, so a T on the transform itself is ignored; the loop ends after the
        // root, whose parent is null.
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
                return component;
        }
        // No ancestor up to the root has a T.
        return null;
    }

    /// <summary>The nearest ancestor with that name.</summary>
    public static Transform FindParent(this Transform transform, string name)
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            // Names are compared with exact, case-sensitive string equality.
            if (t.name == name)
                return t;
        }
        return null;
    }

    /// <summary>Destroys every child; at once, or at the end of the frame.</summary>
    public static void DestroyChildren(this Transform transform, bool immediate)
    {
        foreach (Transform child in transform)
        {
            // Object.Destroy defers the removal to the end of the frame, so the children still
            // count in childCount until then; DestroyImmediate removes them at once.
            if (immediate)
                Object.DestroyImmediate(child.gameObject);
            else
                Object.Destroy(child.gameObject);
        }
    }

    /// <summary>Destroys the children that have a T.</summary>
    public static void DestroyChildren<T>(this Transform transform, bool immediate) where T : Component
    {
        foreach (Transform child in transform)
        {
            // Only direct children are checked; a child without a T is kept along with everything
            // under it, even descendants that have a T.
            if (child.GetComponent<T>() == null)
                continue;
            if (immediate)
                Object.DestroyImmediate(child.gameObject);
            else
                Object.Destroy(child.gameObject);
        }
    }
}
