/*
 * Tracks the current modal panel and dims the screen behind panels by fading a sprite's alpha over
 * 0.25 seconds of real time. The faded flag makes FadeIn and FadeOut ignore repeated calls in the
 * same direction. OngoingFadeEffect stays true until the fade coroutine ends. An outside click
 * closes the current panel only when no fade or panel transition is running and that panel allows
 * it.
 */
using UnityEngine;
using System.Collections;
using System;

public class PanelManager : MonoBehaviour {

	[SerializeField] UISprite fadePanel;
	Fader fader;
	bool faded;
	bool initialized;
	public Panel CurrentPanel { get; set; }
	public bool OngoingFadeEffect { get; set; }

	IEnumerator Fade (float start, float end, Action onFadeFinish = null) {
		yield return StartCoroutine(fader.AlphaFade(fadePanel, start, end, 0.25f, onFadeFinish, TimeLayer.RealTime));
		OngoingFadeEffect = false;
	}

	public void FadeIn (float opacity) {
		Initialize();
		if(faded)
			return;
		faded = true;
		OngoingFadeEffect = true;
		StartCoroutine(Fade(0f, opacity, OnFadeInFinished));
	}

	public void FadeOut () {
		Initialize();
		if(!faded)
			return;
		faded = false;
		OngoingFadeEffect = true;
		// Fades from the sprite's present alpha, so a fade-out that interrupts a fade-in starts
		// where it is and does not jump.
		StartCoroutine(Fade(fadePanel.color.a, 0f, OnFadeOutFinished));
	}

	void Initialize () {
		if(initialized)
			return;
		initialized = true;
		fader = Singleton<GlobalController>.Instance.Fader;
		CurrentPanel = null;
		OngoingFadeEffect = false;
	}

	public void OnClickedOutsidePanel () {
		if( CurrentPanel != null && 
			!OngoingFadeEffect &&
			CurrentPanel.CloseOnOutsideClick &&
			!Panel.onGoingTransition)
		{
			CurrentPanel.Hide();
		}
	}

	/// <summary>
	/// After each level load, moves the fade sprite to a layer chosen by scene type: the map and
	/// intro scenes share one layer and every other scene uses the other.
	/// </summary>
	void OnLevelWasLoaded (int scene) {
		SceneType sceneType = Singleton<GlobalController>.Instance.CurrentScene;
		int layer;
		switch (sceneType)
		{
			case SceneType.MapScreen:
			case SceneType.Intro:
				layer = LayerMask.NameToLayer("UserInterface (2)");
				break;
			default:
				layer = LayerMask.NameToLayer("Game Effects (1)");
			break;
		}
		fadePanel.gameObject.layer = layer;
	}

	void OnFadeInFinished () {
	}

	void OnFadeOutFinished () {
	}

	void Start () {
		Initialize();
	}

}
