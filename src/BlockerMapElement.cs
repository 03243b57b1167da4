/*
 * Swaps a blocker between its main texture and newTex by trading their alpha values.
 */
using UnityEngine;

/// <summary>
/// Represents the switch that a blocker uses to change between gray and color
/// </summary>
public class BlockerMapElement : ActualMapElement
{
    private UITexture mainTexture;
    [SerializeField]
    private UITexture newTex;

    public override void Activate(bool firstTime = false)
    {
        mainTexture = GetComponent<UITexture>();
        
        // The first reveal cross-fades both textures over 0.6 seconds of game time. Later calls
        // set the final alphas at once.
        if (firstTime == true)
        {
            StartCoroutine(GlobalController.Instance.Fader.AlphaFade(mainTexture, 1, 0, 0.6f, null, TimeLayer.GameTime));
            StartCoroutine(GlobalController.Instance.Fader.AlphaFade(newTex, 0, 1, 0.6f, null, TimeLayer.GameTime));
        }
        else
        {
            mainTexture.alpha = 0;
            newTex.alpha = 1;
        }
    }

    /// <summary>
    /// Restores the main texture fully and hides newTex.
    /// </summary>
    public override void Deactivate()
    {
        mainTexture = GetComponent<UITexture>();
        mainTexture.alpha = 1;
        newTex.alpha = 0;
    }
}
