/*
 * A hippo sticker that chains the boy, girl and parent stickers, and shows each one's paper slip
 * as it pops in. Taps on the dialogue are accepted only after all three have appeared.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Represents the parent hippo sticker that shows a dialogue bubble
/// </summary>
public class HippoSticker :DialogueSticker
{
    [SerializeField]
    private UISprite mamaPaperSlipBack;
    [SerializeField]
    private UISprite mamaPaperSlipFront;
    [SerializeField]
    private UISprite girlPaperSlipBack;
    [SerializeField]
    private UISprite girlPaperSlipFront;
    [SerializeField]
    private UISprite boyPaperSlipBack;
    [SerializeField]
    private UISprite boyPaperSlipFront;

    [SerializeField]
    private DialogueSticker boy;
    [SerializeField]
    private DialogueSticker girl;

    /// <summary>
    /// Activates the dialogue sticker and sets some variables
    /// </summary>
    public override void Activate(bool levelUnlocked = true)
    {
        // Stores the current position so Hide can restore it.
        initialPosition = transform.localPosition;

        this.levelUnlocked = levelUnlocked;

        StartCoroutine(HippoLauncher());
    }

    /// <summary>
    /// Hides the sticker
    /// </summary>
    public override void Hide()
    {
        boy.Hide();
        
        boyPaperSlipBack.enabled = false;
        boyPaperSlipFront.enabled = false;

        girl.Hide();
        
        girlPaperSlipBack.enabled = false;
        girlPaperSlipFront.enabled = false;

        // The base Hide stops this component's coroutines, which also ends a HippoLauncher still
        // in progress.
        base.Hide();
        
        mamaPaperSlipBack.enabled = false;
        mamaPaperSlipFront.enabled = false;
    }

    /// <summary>
    /// Launches the hippo animation
    /// </summary>
    private IEnumerator HippoLauncher()
    {
        // CustomActivate starts the pop on the given sticker, enables its slips and waits 0.5
        // seconds. The three stickers therefore appear about half a second apart.
        yield return StartCoroutine(boy.CustomActivate(boyPaperSlipBack, boyPaperSlipFront));
        yield return StartCoroutine(girl.CustomActivate(girlPaperSlipBack, girlPaperSlipFront));
        yield return StartCoroutine(CustomActivate(mamaPaperSlipBack, mamaPaperSlipFront));
        // Set only after the parent hippo's own activation wait has finished.
        enableDialogueButton = true;
    }
}
