using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match rules of the board, kept on the GamePlay object. The default rules (filled when the list is
/// empty): matchable items of one colour (colour items, bombs, a multicolor taking a neighbour's colour)
/// match from 3 in a line; collectables match their colour from 3; two multicolors match each other.
/// Lotus flowers, baby buddies, fangs and paper kites never line-match.
/// </summary>
public class RuleBook : MonoBehaviour
{
	[SerializeField] private List<MatchRule> rules = new List<MatchRule>();

	private List<MatchRule> Rules
	{
		get
		{
			if (rules.Count == 0)
			{
				rules.AddRange(DefaultRules());
			}
			return rules;
		}
	}

	/// <summary>Whether two items of these contents match when adjacent; rule is the rule that applied, with its group type resolved.</summary>
	public bool Matches(ContentType a, ContentType b, out MatchRule rule)
	{
		rule = null;
		if (a == null || b == null)
		{
			return false;
		}

		foreach (MatchRule candidate in Rules)
		{
			if (candidate.Accepts(a, b))
			{
				rule = candidate.Resolve(a, b);
				return true;
			}
			if (candidate.Accepts(b, a))
			{
				rule = candidate.Resolve(b, a);
				return true;
			}
		}
		return false;
	}

	private static IEnumerable<MatchRule> DefaultRules()
	{
		ContentType inherit = new ContentType(MainContentType.Inherit, SubContentType.Inherit);

		yield return new MatchRule(new ContentType(MainContentType.AllMatchable, SubContentType.AllColors),
		                           new ContentType(MainContentType.AllMatchable, SubContentType.Inherit),
		                           inherit, 3, AudioType.Match3);
		yield return new MatchRule(new ContentType(MainContentType.MultiColor, SubContentType.None),
		                           new ContentType(MainContentType.MultiColor, SubContentType.None),
		                           new ContentType(MainContentType.MultiColor, SubContentType.None), 2, AudioType.MultiColourWithBomb);
		yield return new MatchRule(new ContentType(MainContentType.Collectable, SubContentType.AllColors),
		                           new ContentType(MainContentType.Color, SubContentType.Inherit),
		                           inherit, 3, AudioType.Match3);
		yield return new MatchRule(new ContentType(MainContentType.Collectable, SubContentType.AllColors),
		                           new ContentType(MainContentType.Bomb, SubContentType.Inherit),
		                           inherit, 3, AudioType.Match3);
		yield return new MatchRule(new ContentType(MainContentType.Collectable, SubContentType.AllColors),
		                           new ContentType(MainContentType.Collectable, SubContentType.Inherit),
		                           inherit, 3, AudioType.Match3);
	}
}
