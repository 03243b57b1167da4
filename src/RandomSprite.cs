/*
 * Gives the attached sprite a randomly chosen name from the serialized list, once on Start and
 * again on demand from the context menu.
 */
using System;
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
	[SerializeField]
	private string[] spriteNames = new string[]
	{
		"ElephantV2",
		"Gorilla",
		"Orix",
		"Rhino",
		"Skunk",
		"Zebra"
	};

	private void Start()
	{
		this.RandomizeSprite();
	}

	[ContextMenu("Select Random")]
	public void RandomizeSprite()
	{
		// UIStretch is switched off while the sprite name and aspect setting change, then switched
		// back on. The sprite ends with its aspect ratio based on width.
		base.GetComponent<UIStretch>().enabled = false;
		UISprite sprite = base.GetComponent<UISprite>();
		// The integer overload of Range excludes its upper bound, so the index runs from 0 to
		// Length minus 1.
		sprite.spriteName = this.spriteNames[UnityEngine.Random.Range(0, this.spriteNames.Length)];
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		base.GetComponent<UIStretch>().enabled = true;
	}
}
