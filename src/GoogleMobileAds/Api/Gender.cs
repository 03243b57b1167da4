namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Indicates the user's gender.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Gender is unknown.
		/// </summary>
		Unknown,

		/// <summary>
		/// User is male.
		/// </summary>
		Male,

		/// <summary>
		/// User is female.
		/// </summary>
		Female,
	}
}
