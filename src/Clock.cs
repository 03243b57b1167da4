/*
 * Panel that, while shown, spins its dial and plays a time-left alarm three times. Showing
 * restarts the tick coroutine from the beginning, and hiding stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class Clock : Panel
{
	[SerializeField] UISprite dial;

	IEnumerator tickEnumerator;

	protected override void OnAfterShow ()
	{
		base.OnAfterShow ();

		if (tickEnumerator != null)
		{
			StopCoroutine(tickEnumerator);
		}
		tickEnumerator = Tick();
		StartCoroutine(tickEnumerator);
	}

	protected override void OnBeforeHide ()
	{
		base.OnBeforeHide ();

		if (tickEnumerator != null)
		{
			StopCoroutine(tickEnumerator);
			tickEnumerator = null;
		}
	}

	IEnumerator Tick()
	{
		// Starting at 0 fires the first alarm on the first frame, and the other two follow 0.6
		// seconds apart.
		float tickTimer = 0;
		int tickMaxTimes = 3;
		while(true)
		{
			if (tickMaxTimes > 0)
			{
				tickTimer -= TimeLayer.GetDeltaTime();
				if (tickTimer < 0)
				{
					tickTimer = 0.6f;
					tickMaxTimes--;
					Singleton<SoundManager>.Instance.Play(AudioType.TimeLeftAlarm, 1f, -1, 0, 1.7f);
				}
			}

			// Turns the dial 100 degrees per second of TimeLayer time, decreasing its local Z
			// angle.
			dial.transform.SetLocalEulerZ(dial.transform.localEulerAngles.z - 100 * TimeLayer.GetDeltaTime());
			yield return null;
		}
	}
}
