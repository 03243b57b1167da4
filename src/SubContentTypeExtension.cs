using System.Collections.Generic;

/// <summary>Allows extension of sub-type with wildcards and variable values</summary>
public static class SubContentTypeExtension
{
	/// <summary>The possible values related to a wildcard.</summary>
	private static Dictionary<SubContentType, List<SubContentType>> wildcardValues;
	
	// Static constructor, init stuff here
	static SubContentTypeExtension()
	{
		wildcardValues = new Dictionary<SubContentType, List<SubContentType>>()
		{
			{ SubContentType.AllColors, new List<SubContentType>()
				{
					SubContentType.Blue,
					SubContentType.Brown,
					SubContentType.Green,
					SubContentType.Purple,
					SubContentType.Red,
					SubContentType.Yellow
				}
			}
		};
	}
	
	/// <summary>Gets the wildcard values, if present</summary>
	/// <returns>The wildcard values.</returns>
	/// <param name="type">The wildcard to get values from.</param>
	public static List<SubContentType> GetWildcardValues(this SubContentType type)
	{
		List<SubContentType> values;
		
		// If wildcard was found, return a copy of its values
		if (wildcardValues.TryGetValue(type, out values))
		{
			return new List<SubContentType>(values);
		}

		// Else, return said type wrapped in a list
		return new List<SubContentType>()
		{
			type
		};
	}

	/// <summary>Gets the wildcard values, if present, limited to a maximum number of content</summary>
	/// <returns>The wildcard values.</returns>
	/// <param name="type">The wildcard to get values from.</param>
	/// <param name="maximum">The value at which the list will be cut</param>
	public static List<SubContentType> GetWildcardValues(this SubContentType type, int maximum)
	{
		return type.GetWildcardValues().GetRange(0, maximum);
	}
}
