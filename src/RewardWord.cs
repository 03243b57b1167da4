/*
 * Holds the inspector settings for one reward word and fades its letter sprites together.
 */
using UnityEngine;

public class RewardWord : MonoBehaviour
{
	[SerializeField]
	private RewardWordIdentifier identifier;

	[SerializeField]
	private AudioType audioType;

	/// <summary>
	/// Zero marks a word that is shown only by identifier. A nonzero value is the minimum combo at
	/// which RewardWordPanel may pick this word.
	/// </summary>
	[SerializeField]
	private int comboCount;

	[SerializeField]
	private Vector3 glowScale;

	private UISprite[] letters;

	public RewardWordIdentifier Identifier
	{
		get
		{
			return this.identifier;
		}
	}

	public AudioType AudioType
	{
		get
		{
			return this.audioType;
		}
	}

	public int ComboCount
	{
		get
		{
			return this.comboCount;
		}
	}

	public Vector3 GlowScale
	{
		get
		{
			return this.glowScale;
		}
	}

	/// <summary>
	/// Caches every UISprite below this object, inactive ones included. SetOpacity depends on this
	/// cache, so Initialize must run first.
	/// </summary>
	public void Initialize()
	{
		this.letters = base.transform.GetComponentsInChildren<UISprite>(true);
	}

	/// <summary>
	/// Only alpha changes, and each letter keeps its own RGB tint.
	/// </summary>
	public void SetOpacity(float opacity)
	{
		for (int i = 0; i < this.letters.Length; i++)
		{
			UISprite letter = this.letters[i];
			Color color = letter.color;
			color.a = opacity;
			letter.color = color;
		}
	}
}
