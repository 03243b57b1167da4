/*
 * Switches one star widget between an empty and a filled look, and on the first fill plays a
 * punch-scale tween plus any assigned animations and particle systems. Fill reports whether the
 * state changed, so a caller can play a sound once per star, while Empty can be called any number
 * of times. Awake takes the sprite from this object and the pointer from its first child when the
 * inspector leaves them unset, and every other method relies on the sprite being present.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Represents one star on a star bar. Has an empty state and a full state, and also takes
/// care of spawning particle systems and doing animations when the star is changed.
/// </summary>
public class Star : MonoBehaviour
{
    /// <summary>
    /// Sprite to use for filled state.
    /// </summary>
    private const string FILLED_SPRITE = "Star_drop";

    /// <summary>
    /// Star pointer inactive.
    /// </summary>
    private const string STAR_POINTER_EMPTY = "Star_pointer";

    /// <summary>
    /// Star pointer active.
    /// </summary>
    private const string STAR_POINTER_FULL = "Fill";

    /// <summary>
    /// Whether the star is full or not.
    /// </summary>
    private bool filled = false;

    /// <summary>
    /// Background star sprite.
    /// </summary>
    [SerializeField]
    private UISprite sprite;

    /// <summary>
    /// Background pointer sprite.
    /// </summary>
    [SerializeField]
    private UISprite pointerSprite;

    // Small star toggle (if not using StarBar)
    [SerializeField]
    private bool small;

    // Extra effects functionality

    /// <summary>
    /// Star burst particle system.
    /// </summary>
    [SerializeField]
    private ParticleSystem fireworks;

    /// <summary>
    /// Star glimmer particle system.
    /// </summary>
    [SerializeField]
    private ParticleSystem glint;

    [SerializeField]
    private UILabel scoreLabel;

    /// <summary>
    /// Played on every fill when assigned; when left null, the fill skips it.
    /// </summary>
    [SerializeField]
    private Animation scoreLabelAnimation;

    /// <summary>
    /// Base name of the empty sprite; Empty appends "Small" for small stars, so the default becomes
    /// "Star_Empty_dropSmall".
    /// </summary>
    [SerializeField]
    private string emptySpriteName = "Star_Empty_drop";

    private void Awake()
    {
        // for use if not using StarBar methods

        if (!sprite)
        {
            sprite = GetComponent<UISprite>();
        }

        // NOTE: Star pointer must be a child of the star gameObject!

        if (pointerSprite == null)
        {
            if (transform.childCount > 0)
            {
                // Only the first child is checked; if it carries no UISprite the pointer stays
                // null, which Empty and Fill allow for, while SetColor needs it set.
                pointerSprite = transform.GetChild(0).GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Create a firework burst around the star.
    /// </summary>
    private void BurstConfettis()
    {
        var confetti = Instantiate(Singleton<GlobalController>.Instance.DefaultMatchParticlePrefab) as GameObject;
        confetti.transform.parent = transform;
        confetti.transform.position = transform.position;
        confetti.transform.localScale = Vector3.one;
        // The clone removes itself once its particle system's duration has passed, so nothing
        // needs to keep track of it.
        Destroy(confetti, confetti.GetComponent<ParticleSystem>().duration);

        var randomParticleColors = confetti.GetComponentsInChildren<RandomParticleColor>();
        if (randomParticleColors.Length > 0)
        {
            foreach (RandomParticleColor rpc in randomParticleColors)
            {
                // Both colour choices are white, so the random colour component can only pick
                // white; only the first child's component is set again, with a single white entry.
                rpc.SetColors(new Color32[] { Color.white, Color.white });
            }

            if (confetti.transform.childCount > 0)
            {
                var additionalEffect = confetti.transform.GetChild(0).gameObject;
                if (additionalEffect)
                {
                    var rpc = additionalEffect.GetComponent<RandomParticleColor>();
                    rpc.SetColors(new Color32[] { Color.white });
                }
            }
        }
    }

    /// <summary>
    /// Set filled star sprite and start UI animations.
    /// </summary>
    private IEnumerator DoStarFillEffect()
    {
        iTween.PunchScale(gameObject, new Vector3(1.5f, 1.5f), .5f);

        var spriteAnimation = sprite.GetComponent<Animation>();
        if (spriteAnimation != null)
        {
            spriteAnimation.Play();
        }

        if (scoreLabelAnimation != null)
        {
            scoreLabelAnimation.Play();
        }

        if (fireworks != null)
        {
            fireworks.Play();
        }

        if (glint != null)
        {
            glint.Play();
        }

        // Every effect starts before this yield, so the coroutine ends one frame later without
        // waiting for any of them.
        yield return null;
    }

    /// <summary>
    /// Reset star to normal unfilled state.
    /// </summary>
    public void Empty()
    {
        filled = false;

        sprite.spriteName = small ? emptySpriteName + "Small" : emptySpriteName;

        // Stars outside a parent named exactly "Star Bar" are dimmed to 65% alpha when empty,
        // while stars on the bar keep their alpha; the star must have a parent for this check.
        if (transform.parent.name != "Star Bar")
        {
            var color = sprite.color;
            color.a = 0.65f;
            sprite.color = color;
        }

        if (pointerSprite)
        {
            pointerSprite.spriteName = STAR_POINTER_EMPTY;
        }

        // Turns off the scale tween that Fill turns on.
        var tweenScale = sprite.GetComponent<TweenScale>();

        if (tweenScale != null)
        {
            tweenScale.enabled = false;
        }
    }

    /// <summary>
    /// Set star to filled state.
    /// </summary>
    /// <returns>False if star already filled.</returns>
    public bool Fill()
    {
        // Guard so repeated calls while full neither restart the effects nor report a change.
        if (!filled)
        {
            filled = true;
            sprite.spriteName = small ? "Star_dropSmall" : FILLED_SPRITE;

            var color = sprite.color;
            // Full alpha undoes the 0.65 dim that Empty applies to stars off the bar.
            color.a = 1;
            sprite.color = color;

            if (pointerSprite)
            {
                pointerSprite.spriteName = STAR_POINTER_FULL;
            }

            // Coroutines can't start on an inactive object, so a hidden star changes sprites
            // without any effects.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DoStarFillEffect());
            }

            var tweenScale = sprite.GetComponent<TweenScale>();

            if (tweenScale != null)
            {
                tweenScale.enabled = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Overwrites the whole colour, alpha included, so it replaces any dimming that Empty or Fill
    /// set.
    /// </summary>
    public void SetColor(Color color)
    {
        sprite.color = color;
        pointerSprite.color = color;
    }
}
