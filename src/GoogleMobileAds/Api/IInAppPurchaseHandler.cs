namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The platform agnostic interface that allows subscribers to receive 
	/// client-side In-App Purchase validation events.
	/// </summary>
	public interface IInAppPurchaseHandler
	{
		/// <summary>
		/// The callback to invoke when an In-App Purchase completes.
		/// </summary>
		/// <param name="result">The result of the purchase.</param>
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);

		/// <summary>
		/// Returns whether or not the In-App Purchase sku is valid.
		/// This method is intended to be overridden.
		/// </summary>
		/// <param name="sku">The item SKU being verified.</param>
		/// <remark>
        /// This does not account for your application's logic and
		/// is intended to verify a purchase valid according to the In-App Purchase provider only.
		/// </remark>
		bool IsValidPurchase(string sku);
		
		/// <summary>
		/// The public key to your application's resource file.
		/// This is used to verify the In-App Purchase receipt.
		/// You can find this key on your game console under game services.
		/// </summary>
		string AndroidPublicKey { get; }
	}
}
