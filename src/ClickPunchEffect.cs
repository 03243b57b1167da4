/*
 * On each click, cancels any running punch, restores the scale recorded in Awake and plays a fresh
 * scale punch, so rapid clicks do not compound the scale.
 */
using UnityEngine;

public class ClickPunchEffect : MonoBehaviour
{
	Vector3 startingScale = Vector3.one;

	void Awake()
	{
		startingScale = transform.localScale;
	}

	void OnClick()
	{
		iTween.StopByName(gameObject, "ClickPunch");

		transform.localScale = startingScale;

		iTween.PunchScale(gameObject, iTween.Hash(
			"name", "ClickPunch",
			"amount", new Vector3(.6f,.6f),
			"time", .5f,
			"easeType", iTween.EaseType.easeOutBack
		));
	}
}
