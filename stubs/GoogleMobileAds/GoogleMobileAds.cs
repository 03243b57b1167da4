// Stand-in for the Google Mobile Ads SDK's types that the game's copies of its interfaces name but do not hold.
namespace GoogleMobileAds.Api
{
    /// <summary>The size of a banner view; no caller makes one.</summary>
    public class AdSize
    {
    }

    /// <summary>What a banner asks the ad server for; no caller makes one.</summary>
    public class AdRequest
    {
    }
}
