using System.Runtime.CompilerServices;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Indicates where a banner ad should be placed.
	/// </summary>
	public enum AdPosition
	{
		/// <summary>
		/// Banner ad appears at the top of the screen.
		/// </summary>
		Top,

		/// <summary>
		/// Banner ad appears at the bottom of the screen.
		/// </summary>
		Bottom,

		/// <summary>
		/// Banner ad appears in the top left of the screen.
		/// </summary>
		TopLeft,

		/// <summary>
		/// Banner ad appears in the top right of the screen.
		/// </summary>
		TopRight,

		/// <summary>
		/// Banner ad appears in the bottom left of the screen.
		/// </summary>
		BottomLeft,

		/// <summary>
		/// Banner ad appears in the bottom right of the screen.
		/// </summary>
		BottomRight,
	}
}
