using System;
using UnityEngine;

/// <summary>
/// One pairing the RuleBook accepts: two content patterns that may sit next to each other in a line,
/// the type the resulting group takes, the fewest items that count as a match, and its sound.
/// A pattern's MainType may be a wildcard (AllMatchable) and its SubType a wildcard (AllColors) or
/// Inherit (the same sub type as the other item). In the group type, Inherit takes the value from the items.
/// </summary>
[Serializable]
public class MatchRule
{
	[SerializeField] private ContentType first;
	[SerializeField] private ContentType second;
	[SerializeField] private ContentType groupType;
	[SerializeField] private int minimum = 3;
	[SerializeField] private AudioType audioType = AudioType.Match3;

	public MatchRule()
	{
	}

	public MatchRule(ContentType first, ContentType second, ContentType groupType, int minimum, AudioType audioType)
	{
		this.first = first;
		this.second = second;
		this.groupType = groupType;
		this.minimum = minimum;
		this.audioType = audioType;
	}

	public ContentType GroupType
	{
		get { return groupType; }
	}

	public int Minimum
	{
		get { return minimum; }
	}

	public AudioType AudioType
	{
		get { return audioType; }
	}

	/// <summary>Whether a (first pattern) and b (second pattern) fit this rule, in this order.</summary>
	public bool Accepts(ContentType a, ContentType b)
	{
		return Fits(first, a, b) && Fits(second, b, a);
	}

	/// <summary>This rule with its group type worked out for the items a and b.</summary>
	public MatchRule Resolve(ContentType a, ContentType b)
	{
		MainContentType main = groupType.MainType;
		if (main == MainContentType.Inherit)
		{
			// The first kind of the matchable wildcard present wins (Bomb over Color over MultiColor).
			main = a.MainType;
			foreach (MainContentType candidate in MainContentType.AllMatchable.GetWildcardValues())
			{
				if (a.MainType == candidate || b.MainType == candidate)
				{
					main = candidate;
					break;
				}
			}
		}

		SubContentType sub = groupType.SubType == SubContentType.Inherit ? a.SubType : groupType.SubType;
		return new MatchRule(first, second, new ContentType(main, sub), minimum, audioType);
	}

	private static bool Fits(ContentType pattern, ContentType value, ContentType other)
	{
		if (pattern == null || value == null || !pattern.MainType.GetWildcardValues().Contains(value.MainType))
		{
			return false;
		}

		if (pattern.SubType == SubContentType.Inherit)
		{
			return value.SubType == other.SubType;
		}

		return pattern.SubType.GetWildcardValues().Contains(value.SubType);
	}
}
