/*
 * Serializable transition settings for a panel. ExecuteOn picks a scale, slide or animation-clip
 * coroutine and starts it on the panel, so it stops whenever that panel's coroutines are stopped.
 * Showing runs the effect from 0 to 1 and hiding from 1 to 0, with progress driven by the panel's
 * time layer. Each instance remembers the last panel and effect it ran, and stops the old effect
 * before starting a new one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PanelTransitionEffect {

	[SerializeField] PanelTransitionEffectType type;
	[SerializeField] float duration;
	[SerializeField] AnimationClip animationClip;

	Panel transitioningPanel;
	IEnumerator effectEnumerator;

	/// <summary>
	/// Without arguments the effect is a 0.2 second scale.
	/// </summary>
	public PanelTransitionEffect () {
		type = PanelTransitionEffectType.Scale;
		duration = .2f;
	}

	public PanelTransitionEffect (PanelTransitionEffectType type, float duration) {
		this.type = type;
		this.duration = duration;
	}

	public PanelTransitionEffectType Type {
		get {
			return type;
		}
	}

	public IEnumerator ExecuteOn (Panel panel, bool show) {
		if(type == PanelTransitionEffectType.None || panel == null)
			yield break;

		transitioningPanel = panel;

		// Showing gives from 0 and to 1; hiding gives from 1 and to 0.
		float from = show? 0 : 1;
		float to = 1f-from;

		if(effectEnumerator != null)
			transitioningPanel.StopCoroutine(effectEnumerator);
		if(type == PanelTransitionEffectType.Scale) {
			effectEnumerator = ScaleEffect(from, to, duration);
		} else if(type.ToString().StartsWith("Slide", System.StringComparison.Ordinal)) {
			effectEnumerator = SlideEffect(from, to, duration);
		} else if(type == PanelTransitionEffectType.AnimationClip) {
			effectEnumerator = AnimationTransitionEffect(animationClip);
		}
		yield return transitioningPanel.StartCoroutine(effectEnumerator);
	}

	IEnumerator AnimationTransitionEffect (AnimationClip transitionClip) {
		if(transitionClip == null) {
			Debug.LogWarning("Transition clip is not set, on "+this);
			yield break;
		}

		Transform targetTransform = transitioningPanel.Content.transform;
		string clipName = transitionClip.name;

		// The clip is registered under its own name on the content's Animation component, which is
		// created if missing, and played on the panel's time layer; the loop then waits frame by
		// frame until playback stops.
		var animationComponent = targetTransform.GetOrAddComponent<Animation>();
		animationComponent.playAutomatically = false;
		animationComponent.AddClip(transitionClip, clipName);
		animationComponent.clip = transitionClip;

		animationComponent.Play(clipName, transitioningPanel.TimeLayer);
		while(animationComponent.IsPlayingOnTimeLayer(transitioningPanel.TimeLayer)) {
			yield return null;
			// Fix for when tweening the panel's scale (e.g. Rise animation) messes with the scale.z
			transitioningPanel.Content.transform.SetLocalScaleZ(1);
		}
	}

	IEnumerator SlideEffect (float from, float to, float time) {
		float animationPercent = 0;
		// With a duration of 0.2, rate is 5 per second, so at 60 frames per second each frame adds
		// about 0.083 and the loop ends after 12 frames.
		float rate = 1/time;
		// The offsets are a whole screen width or height, so the hidden position lies one screen
		// away in the chosen direction.
		var dockingOffsets = new float[]{Screen.width, Screen.height};
		Transform content = transitioningPanel.Content.transform;
		Vector3 offset = new Vector3();
		switch(Type) {
			case PanelTransitionEffectType.SlideTop:
				offset.y = dockingOffsets[1];
				break;
			case PanelTransitionEffectType.SlideRight:
				offset.x = dockingOffsets[0];
				break;
			case PanelTransitionEffectType.SlideBottom:
				offset.y = -dockingOffsets[1];
				break;
			case PanelTransitionEffectType.SlideLeft:
				offset.x = -dockingOffsets[0];
				break;
		}
		// The offset position is used for whichever end is 0: showing slides in from offscreen to
		// the current position, and hiding slides out from it.
		Vector3 fromPosition = from == 0 ? content.localPosition + offset : content.localPosition;
		Vector3 toPosition = to == 0 ? content.localPosition + offset : content.localPosition;
		// The do-while runs at least once and its last step can push the percent past 1; Lerp
		// clamps, so the final position lands exactly on the target.
		do {
			animationPercent += transitioningPanel.TimeLayer.GetDeltaTime()*rate;
			Vector3 animationPosition = Vector3.Lerp(fromPosition, toPosition, animationPercent);
			content.localPosition = animationPosition;
			yield return null;
		} while(animationPercent < 1);
	}

	IEnumerator ScaleEffect (float from, float to, float time) {
		float animationPercent = 0;
		float rate = 1/time;
		Transform content = transitioningPanel.Content.transform;
		do {
			animationPercent += transitioningPanel.TimeLayer.GetDeltaTime()*rate;
			float scale = Mathf.Lerp(from, to, animationPercent);
			// Only x and y follow the animated value; z is kept as it is.
			content.SetLocalScale(scale, scale, content.localScale.z);
			yield return null;
		} while(animationPercent < 1);
	}

	public void SetType (PanelTransitionEffectType newType) {
		type = newType;
	}

}
