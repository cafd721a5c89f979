// Stand-in for the Google Mobile Ads plugin's API types: a banner that records whether it is shown,
// an interstitial that never loads, the ad size and the ad request. Nothing is fetched. Written for
// this project from the game's calls.
namespace GoogleMobileAds.Api
{
    /// <summary>Only named by the game's client interface (src/GoogleMobileAds/Common).</summary>
    public class AdSize
    {
    }

    /// <summary>Only named by the game's client interfaces: nothing is ever requested.</summary>
    public class AdRequest
    {
    }

    public class BannerView
    {
        /// <summary>Whether the banner is on screen: Show puts it there, Hide takes it away.</summary>
        public bool IsShown { get; private set; }

        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }
    }

    public class InterstitialAd
    {
        /// <summary>Nothing is fetched, so the ad never loads.</summary>
        public bool IsLoaded()
        {
            return false;
        }

        /// <summary>An ad that has not loaded is not shown, as with the plugin: this does nothing.</summary>
        public void Show()
        {
        }
    }
}
