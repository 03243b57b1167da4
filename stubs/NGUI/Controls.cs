// Stand-in for NGUI's controls (UIButton, UIToggle, UIProgressBar, UISlider, UIInput) and EventDelegate.
using System.Collections.Generic;
using UnityEngine;

// Serialized as in NGUI: a copy of a prefab calls its own copy of the target.
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;
    [SerializeField] private MonoBehaviour target;
    [SerializeField] private string methodName;

    private EventDelegate() { }
    public EventDelegate(Callback call) { this.callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public bool oneShot { get; set; }

    /// <summary>
    /// The named method is reached with SendMessage on the target's game object, so every component
    /// there with that name runs, where NGUI calls the one method on target by reflection.
    /// </summary>
    public void Execute()
    {
        if (this.callback != null)
            this.callback();
        else if (this.target != null)
            this.target.SendMessage(this.methodName);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate d in list.ToArray())
        {
            d.Execute();
            if (d.oneShot)
                list.Remove(d);
        }
    }
}

/// <summary>OnClick runs the onClick delegates while the button is enabled; isEnabled follows the collider as in NGUI.</summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite = "";

    public bool isEnabled
    {
        get
        {
            if (!this.enabled)
                return false;
            Collider c = this.GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            Collider c = this.GetComponent<Collider>();
            if (c != null)
                c.enabled = value;
            else
                this.enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !this.isEnabled)
            return;
        current = this;
        try
        {
            EventDelegate.Execute(this.onClick);
        }
        finally
        {
            current = null;
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private bool mIsActive;

    public bool value
    {
        get { return this.mIsActive; }
        set
        {
            if (value == this.mIsActive)
                return;
            this.mIsActive = value;
            if (value && this.group != 0)
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                    if (other != this && other.group == this.group)
                        other.value = false;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(this.onChange);
            current = previous;
        }
    }

    private void OnClick() { if (this.enabled) this.value = !this.value; }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public Transform thumb;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;
    [SerializeField] private float mValue = 1f;

    /// <summary>
    /// Only the clamped value is stored and onChange run; the foreground widget and thumb are not
    /// resized or moved as NGUI's progress bar does.
    /// </summary>
    public float value
    {
        get { return this.mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.mValue)
                return;
            this.mValue = v;
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(this.onChange);
            current = previous;
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText { get; set; } = "";
}
