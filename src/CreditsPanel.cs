/*
 * Only plays the panel open and close sounds. Neither override calls its base method.
 */
using UnityEngine;

public class CreditsPanel : Panel {
	protected override void OnBeforeShow()
	{
		SoundManager.Instance.Play(AudioType.PanelOpen);
	}
	protected override void OnBeforeHide()
	{
		SoundManager.Instance.Play(AudioType.PanelClose);
	}


}
