/*
 * Swaps a UISprite's sprite name frame by frame while a legacy Animation clip plays. Play takes
 * its clip from the serialized per-type table, or from the assigned item's content-type data, then
 * sets the starting sprite and flip and starts the UpdateFrames coroutine. Each tick, the
 * coroutine rounds the frame field and rebuilds the sprite name whenever that rounded value
 * changes. Once the clip stops playing, the coroutine calls Stop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UISpriteAnimator : MonoBehaviour {

    [SerializeField] private Item item;

    private UISprite          sprite;
    private AnimationClip     currentClip;
    [SerializeField] private string            spriteName;
    private bool              playing;
    [SerializeField] private bool              resetFrame;
    private string            defaultSpriteName;
    [SerializeField] private ContentTypeAnimation[] animations;
    private Dictionary<AnimationType, ContentTypeAnimation> animationsByType;
    /// <summary>
    /// Play resets frame and previousFrame to -1 together, so the first tick sees no change and
    /// keeps the starting sprite that Play chose.
    /// </summary>
    [SerializeField] private float             frame = -1;
    private int               previousFrame = -1;
    private bool              initialized;

    public AnimationType CurrentAnimation { get; private set; }

    public AnimationClip GetAnimation(AnimationType type) {
        // Only Initialize fills this table, and only when no item is assigned. An absent type
        // returns null, which makes Play call Stop.
        if (!animationsByType.ContainsKey(type)) {
            return(null);
        }
        return(animationsByType[type].Animation);
    }

    public void Initialize() {
        if (initialized) { return; }
        initialized = true;
        
        sprite = GetComponent<UISprite>();
        
        if (item == null) {
            animationsByType = new Dictionary<AnimationType, ContentTypeAnimation>();
            foreach (ContentTypeAnimation animation in animations) {
                // If two entries share a Type, the later one in the array wins.
                animationsByType[animation.Type] = animation;
            }
        }
    }

    public void Play(AnimationType type, UIBasicSprite.Flip flipDirection = UIBasicSprite.Flip.Nothing) {
        Initialize();
        CurrentAnimation = type;

        ContentTypeData item_data = null;
        if (item != null) {
            item_data = Item.GetContentTypeData(item.ContentType);
            spriteName = item_data.SpriteName;
        }

        frame = -1;
        previousFrame = -1;
        resetFrame = false;
        defaultSpriteName = string.Empty;

        currentClip = (item == null) ? GetAnimation(type) : item_data.GetAnimation(type);

        if (currentClip != null) {
            if (item != null) {
                // The default sprite is shown at once except for ItemHint and ItemPreview. It is
                // still remembered so that Stop with rewind and ResetFrame can restore it.
                bool set_default = item_data.DefaultSpriteName != string.Empty;
                set_default &= type != AnimationType.ItemHint;
                set_default &= type != AnimationType.ItemPreview;
                if (set_default)
                {
                    sprite.spriteName = item_data.DefaultSpriteName;
                }
                defaultSpriteName = item_data.DefaultSpriteName;
            } else {
                // For example, a spriteName of "coin" gives "coin_1".
                sprite.spriteName = string.Format("{0}_{1}", spriteName, 1);
            }
            sprite.flip = flipDirection;
            GetComponent<Animation>().Play(currentClip.name);
        } else {
            Stop();
        }

        if (!playing) {
            playing = true;
            // The coroutine is started by name so Stop can halt it by the same name. The playing
            // flag keeps repeated Play calls from starting a second loop.
            StartCoroutine("UpdateFrames");
        }
    }

    public void Stop(bool rewind = false) {
        playing = false;
        resetFrame = false;
        CurrentAnimation = AnimationType.None;
        StopCoroutine("UpdateFrames");

        if (rewind) {
            // Rewind and Sample return the animated properties to the clip's start before the
            // remembered default name is restored.
            GetComponent<Animation>().Rewind();
            GetComponent<Animation>().Sample();
            if (defaultSpriteName != string.Empty) {
                sprite.spriteName = defaultSpriteName;
            }
        }
        defaultSpriteName = string.Empty;

        GetComponent<Animation>().Stop();
    }

    public void ProcessAnimationEvent(AnimationEvent animationEvent) {
        item.ProcessAnimationEvent(animationEvent);
    }

    /// <summary>
    /// This does nothing unless resetFrame is set. It clears the flag, so each set restores the
    /// default sprite once.
    /// </summary>
    private void ResetFrame() {
        if (!resetFrame) {
            return;
        }
        resetFrame = false;

        bool set_default = defaultSpriteName != string.Empty;
        set_default &= CurrentAnimation != AnimationType.ItemHint;
        set_default &= CurrentAnimation != AnimationType.ItemPreview;
        if (set_default) {
            sprite.spriteName = defaultSpriteName;
        }
    }

    private IEnumerator UpdateFrames() {
        while (true) {
            int roundedFrame = Mathf.RoundToInt(frame);
            if (previousFrame != roundedFrame) {
                previousFrame = roundedFrame;
                if (item == null) {
                    sprite.spriteName = string.Format("{0}_{1}", spriteName, roundedFrame);
                } else {
                    // Item sprites are prefixed with the animation type's name. For example,
                    // ItemHint with spriteName "gem" and frame 2.6 rounds to 3, giving
                    // "ItemHintgem3".
                    sprite.spriteName = string.Format("{0}_{1}{2}", CurrentAnimation, spriteName, roundedFrame);
                }
            } else {
                ResetFrame();
            }

            // The end of the clip is found by polling each frame. Stop also halts this coroutine.
            if ((currentClip != null) && (!GetComponent<Animation>().IsPlaying(currentClip.name))) {
                ResetFrame();
                Stop();
            }

            yield return null;
        }
    }
}
