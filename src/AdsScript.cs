/*
 * Keeps one ads object alive across scene loads and wraps banner show and hide calls, which do
 * nothing while no banner is set. Setting BannerView to null starts a loop that calls ShowBanner
 * every 10 seconds until a banner is assigned. The interstitial coroutine checks every 5 seconds
 * and shows the ad once it has loaded.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsScript : MonoBehaviour
{

	/// <summary>
	/// ShowBanner and HideBanner read this without a check, so an AdsScript must have run Awake
	/// before they are called.
	/// </summary>
	public static AdsScript Instance;
  public BannerView BannerView
  {
  	get { return _bannerView; }
  	set
  	{
  		_bannerView = value;
  		if (value == null) StartCoroutine(StartBannerCoroutine());
  	}
  }
  
  [HideInInspector]
	private BannerView _bannerView;

	[HideInInspector] 
	public InterstitialAd Interstitial;

	IEnumerator StartBannerCoroutine()
	{
		yield return new WaitForSeconds(10);
		while (BannerView == null)
		{
			AdsScript.ShowBanner();
			yield return new WaitForSeconds(10);
		}
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			// Later copies destroy their own object in the else branch, so Instance always stays
			// the first copy.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
	}

	
	public static void ShowBanner()
	{
		if (Instance._bannerView != null)
		{
			Instance._bannerView.Show();
		}
	}

	public static void HideBanner()
	{
		if (Instance._bannerView != null)
		{
			Instance._bannerView.Hide();
		}
	}

	IEnumerator CheckIfInterstitialReady()
	{
		while (true)
		{
			if (Interstitial.IsLoaded()) {
				Interstitial.Show();
				// Stops checking after the first show.
				yield break;
			}
			yield return new WaitForSeconds(5);
		}
	}

}
