/*
 * When pressed down, waits 1.5 seconds and then stops the windmill minigame; the coroutine runs on
 * GamePlay, so disabling this object does not cancel it.
 */
using UnityEngine;
using System.Collections;

public class CloseMiniGame : MonoBehaviour
{
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			Singleton<GamePlay>.Instance.StartCoroutine(Close());
		}
	}
	
	IEnumerator Close()
	{
		yield return new WaitForSeconds(1.5f);
		Singleton<GamePlay>.Instance.Minigames.Windmill.StopWindmill();
	}
}
