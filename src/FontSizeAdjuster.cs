/*
 * Scales the label's font size by screen height over the reference height and truncates the
 * result; for instance, size 30 on a screen twice the reference height becomes 60.
 */
using UnityEngine;

public class FontSizeAdjuster : MonoBehaviour
{
	void Awake()
	{
		UILabel label = GetComponent<UILabel>();
		label.fontSize = (int)(Screen.height/Settings.ScreenSizeReference.y * label.fontSize);
	}
}
