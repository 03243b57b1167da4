/*
 * Asset that pairs an AnimationType with the AnimationClip played for it; both are set in the
 * inspector and exposed read-only.
 */
using UnityEngine;

public class ContentTypeAnimation : ScriptableObject {

    [SerializeField] private AnimationType type;
    [SerializeField] private AnimationClip animation;

    public AnimationType Type { get { return type; } }
    public AnimationClip Animation { get { return animation; } }
}
