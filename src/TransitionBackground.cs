/*
 * Fades the loading screen's sunset sprite, loading label and load-screen material in and out
 * through the global Fader, and switches those assets on and off around the fades. FadeIn enables
 * the assets before fading, and FadeOut disables them only after its material fade finishes, so
 * callers that yield on these coroutines see the screen either fully shown or fully hidden. The
 * label text is localized in Start and again on each later re-enable.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls what is shown during loading screens.
/// </summary>
public class TransitionBackground : MonoBehaviour
{
    [SerializeField]
    private Renderer loadScreen;

    [SerializeField]
    private SpriteRenderer sunsetAnimation;

    [SerializeField]
    private Camera fadeCamera;

    [SerializeField]
    private TextMesh loadingLabel;

    private GlobalController globalController;

    private Fader fader;

    private Color startColor;

    private Color endColor;

    private bool started;

    private void Awake()
    {
        this.globalController = Singleton<GlobalController>.Instance;
        this.fader = this.globalController.Fader;

        // use the same colour as background with 0 alpha
        this.startColor = new Color(1f, 1f, 1f, 0f);
        // Both targets are white, so fading replaces any tint on the sprite and label, not just
        // their alpha.
        this.endColor = new Color(1f, 1f, 1f, 1f);
    }

    public IEnumerator FadeIn()
    {
        this.ToggleAssets(true);
        StartCoroutine(this.fader.ColorFade(this.sunsetAnimation, this.sunsetAnimation.color, this.endColor, 0.8f));
        StartCoroutine(this.fader.ColorFade(this.loadingLabel, this.loadingLabel.color, this.endColor, 0.8f));
        // Only the material fade is awaited; the two 0.8 s colour fades run alongside it. The
        // material is shared, so every renderer using it fades too.
        yield return StartCoroutine(this.fader.AlphaFade(this.loadScreen.sharedMaterial, 0f, 1f));
    }

    public IEnumerator FadeOut()
    {
        StartCoroutine(this.fader.ColorFade(this.sunsetAnimation, this.sunsetAnimation.color, this.startColor, 0.8f));
        StartCoroutine(this.fader.ColorFade(this.loadingLabel, this.loadingLabel.color, this.startColor, 0.8f));
        yield return StartCoroutine(this.fader.AlphaFade(this.loadScreen.sharedMaterial, 1f, 0f));
        this.ToggleAssets(false);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the flag leaves the first
        // localization to Start.
        if (this.started)
        {
            this.OnLocalize();
        }
    }

    /// <summary>
    /// Only alpha changes; red, green and blue keep their current values.
    /// </summary>
    public void SetOpacity(float opacity)
    {
        // set the colour of the splash screen and loading text
        Color scolour = this.sunsetAnimation.color;
        scolour.a = opacity;
        this.sunsetAnimation.color = scolour;

        Color lcolour = this.loadingLabel.color;
        lcolour.a = opacity;
        this.loadingLabel.color = lcolour;

        Color mcolour = this.loadScreen.sharedMaterial.color;
        mcolour.a = opacity;
        this.loadScreen.sharedMaterial.color = mcolour;
    }

    private void Start()
    {
        this.started = true;
        this.OnLocalize();
    }

    private void OnLocalize()
    {
        this.loadingLabel.text = Localization.Get("LoadingPanel.Loading");
    }

    public void ToggleAssets(bool state)
    {
        // turn off these assets when not on loading screen (loading shows the fade camera)
        this.fadeCamera.gameObject.SetActive(state);
        this.loadScreen.enabled = state;
        this.sunsetAnimation.gameObject.SetActive(state);
        // The label's object stays active; only its renderer is toggled.
        this.loadingLabel.GetComponent<Renderer>().enabled = state;
    }
}
