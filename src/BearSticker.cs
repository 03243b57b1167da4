using UnityEngine;
using System.Collections;

/// <summary>
/// Represents the bear sticker shown in the map
/// </summary>
public class BearSticker : DialogueSticker
{
    [SerializeField]
    private Transform salmon;
   
    private Animation bearAnimation;

    /// <summary>
    /// Activates the dialogue sticker and sets some variables
    /// </summary>   
    public override void Activate(bool levelUnlocked = true)
    {
        initialPosition = transform.localPosition;
        this.levelUnlocked = levelUnlocked;
        StartCoroutine(BearLauncher());
    }

    protected override void Awake()
    {
        base.Awake();
        bearAnimation = GetComponent<Animation>();
    }

    /// <summary>
    /// Shows the bear and starts the paw swing animation
    /// </summary>   
    private IEnumerator BearLauncher()
    {
        StartCoroutine(LaunchPopSequence());
        yield return new WaitForSeconds(0.5f);
        SwingPaw();
    }

    /// <summary>
    /// Starts the paw swing animation
    /// </summary>
	public void SwingPaw()
    {
        if (currentState == StickerAnimationState.Visible)
        {
            StartCoroutine(SwingPawCoroutine());
        }
    }

    /// <summary>
    /// Swings the bear paw
    /// </summary> 
    private IEnumerator SwingPawCoroutine()
    {
        if (bearAnimation != null)
        {
            bearAnimation.Play();

            while (bearAnimation.isPlaying)
            {
                yield return null;
            }
            yield return new WaitForSeconds(5);
            SwingPaw();
        }
    }

    /// <summary>
    /// Rotate the salmon that the bear is eating
    /// </summary>   
    private IEnumerator RotateSalmon()
    {
        TweenRotation rotationTween = salmon.GetComponent<TweenRotation>();
        float originalDuration = rotationTween.duration;

        rotationTween.duration = originalDuration * 0.2f;

        yield return new WaitForSeconds(0.4f);

        rotationTween.duration = originalDuration;
    }
}
