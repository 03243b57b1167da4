using System.Collections.Generic;

/// <summary>Allows extension of type with wildcards and variable values</summary>
public static class MainContentTypeExtension
{
	/// <summary>The possible values related to a wildcard.</summary>
	private static Dictionary<MainContentType, List<MainContentType>> wildcardValues;

	// Static constructor, init stuff here
	static MainContentTypeExtension()
	{
		wildcardValues = new Dictionary<MainContentType, List<MainContentType>>()
		{
			{ MainContentType.AllMatchable, new List<MainContentType>()
				{
					MainContentType.Bomb,
					MainContentType.Color,
					MainContentType.MultiColor
				}
			}
		};
	}

	/// <summary>Gets the wildcard values, if present</summary>
	/// <returns>The wildcard values.</returns>
	/// <param name="type">The wildcard to get values from.</param>
	public static List<MainContentType> GetWildcardValues(this MainContentType type)
	{
		List<MainContentType> values;

		if (wildcardValues.TryGetValue(type, out values))
		{
			return values;
		}

		values = new List<MainContentType>();
		values.Add(type);
		return values;
	}
}
