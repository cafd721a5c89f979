/*
 * Interstitial lifecycle: create it with a unit id, load a request, let IsLoaded report readiness
 * for ShowInterstitial, then destroy it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
  // This interface contains a list of methods expected of an object that supports
  // interstitial ad lifecycle management.
  internal interface IGoogleMobileAdsInterstitialClient {
    void CreateInterstitialAd(string adUnitId);
    void LoadAd(AdRequest request);
    bool IsLoaded();
    void ShowInterstitial();
    void DestroyInterstitial();
  }
}
