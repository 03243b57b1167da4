using UnityEngine;

public class FontSizeAdjuster : MonoBehaviour
{
	void Awake()
	{
		UILabel label = GetComponent<UILabel>();
		label.fontSize = (int)(Screen.height/(float)Settings.ScreenSizeReference.y * label.fontSize);
	}
}
