using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Class that wraps the result of an In-App Purchase callback.
	/// </summary>
	public interface IInAppPurchaseResult
	{
		/// <summary>
		/// Tell the Mobile Ads SDK that the purchase was successful.
		/// Invoking this is necessary to complete the purchase on the original store.
		/// </summary>
		void FinishPurchase();

		/// <summary>
		/// The ProductId that was purchased.
		/// </summary>
		string ProductId { get; }
	}
}
