// Stand-in for NGUI's panels, scroll views, grids, springs, tweens and its camera (where simulated touches are delivered).
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// Only stored; no widget under the panel fades with it, unlike NGUI.
    /// </summary>
    public float alpha = 1f;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 720f, 1280f);

    public Transform cachedTransform { get { return this.transform; } }
    public GameObject cachedGameObject { get { return this.gameObject; } }
    public Vector4 finalClipRegion { get { return new Vector4(this.baseClipRegion.x + this.clipOffset.x, this.baseClipRegion.y + this.clipOffset.y, this.baseClipRegion.z, this.baseClipRegion.w); } }

    public Vector3[] worldCorners
    {
        get
        {
            Vector4 r = this.finalClipRegion;
            float x0 = r.x - r.z / 2f, y0 = r.y - r.w / 2f, x1 = r.x + r.z / 2f, y1 = r.y + r.w / 2f;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) }.Select(c => this.transform.TransformPoint(c)).ToArray();
        }
    }

    /// <summary>The offset that brings the given local bounds back inside the clip region.</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 r = this.finalClipRegion;
        float cx0 = r.x - r.z / 2f, cy0 = r.y - r.w / 2f, cx1 = r.x + r.z / 2f, cy1 = r.y + r.w / 2f;
        return new Vector3(Constrain(min.x, max.x, cx0, cx1), Constrain(min.y, max.y, cy0, cy1), 0f);
    }

    private static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin)
            return min > areaMin ? areaMin - min : max < areaMax ? areaMax - max : 0f;
        return min < areaMin ? areaMin - min : max > areaMax ? areaMax - max : 0f;
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Vertical;
    public Vector3 currentMomentum;

    public UIPanel panel { get { return this.GetComponent<UIPanel>(); } }
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(this.transform, false); } }

    /// <summary>Moves the content: the panel's transform goes one way and its clip offset the other, as NGUI does.</summary>
    public void MoveRelative(Vector3 relative)
    {
        this.transform.localPosition += relative;
        UIPanel p = this.panel;
        if (p != null)
            p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    public void Scroll(float delta) { this.MoveRelative(this.movement == Movement.Horizontal ? new Vector3(delta, 0f) : new Vector3(0f, delta)); }
    /// <summary>
    /// Only clears the momentum; the content is not moved back to its start as NGUI's ResetPosition
    /// does.
    /// </summary>
    public void ResetPosition() { this.currentMomentum = Vector3.zero; }
}

public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    /// <summary>Lays the children out in rows (or columns) of maxPerLine, cellWidth by cellHeight apart.</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in this.transform)
        {
            if (this.hideInactive && !t.gameObject.activeSelf)
                continue;
            t.localPosition = new Vector3(this.cellWidth * x, -this.cellHeight * y, t.localPosition.z);
            if (++x >= this.maxPerLine && this.maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

/// <summary>
/// Holds itemSize only; no children are wrapped or moved as in NGUI.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
}

/// <summary>
/// Tweens here hold a duration only and never animate anything, unlike NGUI's.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
}

public class TweenScale : UITweener
{
}

public class TweenRotation : UITweener
{
}

/// <summary>Moves an object's local position towards a target, faster the higher the strength.</summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        Vector3 next = Vector3.Lerp(this.transform.localPosition, this.target, 1f - Mathf.Exp(-this.strength * Time.unscaledDeltaTime));
        if ((next - this.target).sqrMagnitude < 0.01f)
        {
            next = this.target;
            this.enabled = false;
        }
        this.transform.localPosition = next;
    }
}

/// <summary>Springs a panel's transform towards a target, keeping its clip offset in step as a scroll does.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        Vector3 before = this.transform.localPosition;
        Vector3 next = Vector3.Lerp(before, this.target, 1f - Mathf.Exp(-this.strength * Time.unscaledDeltaTime));
        if ((next - this.target).sqrMagnitude < 0.01f)
        {
            next = this.target;
            this.enabled = false;
        }
        UIScrollView sv = this.GetComponent<UIScrollView>();
        if (sv != null)
            sv.MoveRelative(next - before);
        else
            this.transform.localPosition = next;
    }
}

/// <summary>Where touches reach the interface: a test or the host presses, drags and clicks objects through it.</summary>
public class UICamera : MonoBehaviour
{
    private static int inputSources;

    public static Vector2 lastTouchPosition;
    public static bool isDragging;

    public static int CountInputSources() { return inputSources; }

    public static void Press(GameObject go, Vector2 screenPosition)
    {
        lastTouchPosition = screenPosition;
        inputSources = 1;
        go.SendMessage("OnPress", true);
    }

    public static void Drag(GameObject go, Vector2 delta)
    {
        lastTouchPosition += delta;
        isDragging = true;
        go.SendMessage("OnDrag", delta);
    }

    public static void Release(GameObject go)
    {
        inputSources = 0;
        bool click = !isDragging;
        isDragging = false;
        go.SendMessage("OnPress", false);
        if (click)
            go.SendMessage("OnClick");
    }

    /// <summary>A tap: press, release, click.</summary>
    public static void Click(GameObject go)
    {
        Press(go, lastTouchPosition);
        Release(go);
    }
}

public static class NGUIMath
{
    /// <summary>The bounds of the widgets under content, in content's own space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform content, bool considerInactive = false)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
        if (widgets.Length == 0)
            return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(content.InverseTransformPoint(widgets[0].worldCorners[0]), Vector3.zero);
        foreach (UIWidget w in widgets)
            foreach (Vector3 c in w.worldCorners)
                b.Encapsulate(content.InverseTransformPoint(c));
        return b;
    }
}

public static class NGUITools
{
    /// <summary>A child of parent: a copy of prefab, or a new empty object, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }

    public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }

    /// <summary>Sends the message to every object of the running scenes.</summary>
    public static void Broadcast(string funcName, object param = null)
    {
        foreach (GameObject root in Engine.ActiveScene.GetRootGameObjects().Concat(Engine.PersistentScene.GetRootGameObjects()))
            root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }

    public static void DestroyChildren(this Transform t)
    {
        foreach (Transform child in t)
            Object.Destroy(child.gameObject);
    }
}
