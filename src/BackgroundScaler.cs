/*
 * Locks the UITexture's aspect ratio, deriving its width from its height.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
	void Awake()
	{
		GetComponent<UITexture>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
	}
}
