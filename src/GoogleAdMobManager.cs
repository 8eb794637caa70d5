/*
 * Singleton wrapper around the AdMob plugin controller for one banner and for interstitials. Start
 * sets up the ad units, subscribes to interstitial events and preloads one interstitial. It skips
 * all of this when the "Ads" preference is 1, which GoogleBillingManager sets after the remove-ads
 * purchase. The event handlers keep the ready and open flags behind IsAdsReady and IsAdsOpened,
 * and closing an interstitial starts loading the next one.
 */
using UnityEngine;
using SA.Pattern;

public class GoogleAdMobManager : MonoBehaviour {

	private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public GoogleMobileAdBanner banner1;
	private bool IsInterstisialsAdReady;
	private bool IsInterstisialsAdOpen;

	private static GoogleAdMobManager instance;
	
	public static GoogleAdMobManager GetInstance(){
		return instance;
	}
	
	void Awake()
	{
		instance = this;
	}
	
	 void Start()
    {
		if(PlayerPrefs.GetInt("Ads",0)==1){
			return;
		}
        Singleton<AndroidAdMobController>.Instance.Init(MY_BANNERS_AD_UNIT_ID);
		Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
		
		Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		Singleton<AndroidAdMobController>.Instance.OnInterstitialOpened += OnInterstisialsOpen;
		Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstisialsClosed;
		LoadInterstitialAd();
    }

	public bool IsAdsOpened(){
		if(banner1!=null && banner1.IsOnScreen){
			return true;
		}
		if(IsInterstisialsAdOpen){
			return true;
		}
		return false;
	}

	public bool IsAdsReady(){
		if(IsInterstisialsAdReady){
			return true;
		}
		return false;
	}
	
	public void LoadInterstitialAd(){
		Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}
	
	public void ShowInterstitialAd()
    {
		// The preference is checked again here because it can turn to 1 after Start, when a
		// purchase completes mid-session.
		if(PlayerPrefs.GetInt("Ads",0)==1){
			return;
		}
		Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
    }

    public void CreateBannerCustomPos(int _x,int _y)
    {
		// An existing banner is moved and shown rather than a second one being created.
		if(banner1!=null){
			BannerShow(_x,_y);
			return;
		}
        banner1 = Singleton<AndroidAdMobController>.Instance.CreateAdBanner(_x, _y, GADBannerSize.MEDIUM_RECTANGLE);
    }

    public void BannerHide()
    {
		if(banner1 == null){
			return;
		}
        banner1.Hide();
    }

	public void BannerShow()
	{
		// Once ads are removed, a hidden banner stays hidden.
		if(banner1 == null || PlayerPrefs.GetInt("Ads",0)==1){
			return;
		}
		banner1.Show();
	}
	
	private void BannerShow(int _x,int _y)
	{
		if(banner1 == null){
			return;
		}
		banner1.SetBannerPosition(_x,_y);
		banner1.Show();
	}

	private void BannerRefresh()
    {
        banner1.Refresh();
    }

    public void BannerDestrouy()
    {
        Singleton<AndroidAdMobController>.Instance.DestroyBanner(banner1.id);
        banner1 = null;
    }

	
	// Ad events fired by GoogleMobileAd MonoBehaviour
	private void OnBannerLoaded(GoogleMobileAdBanner eventBanner)
	{
	}

	private void OnInterstisialsLoaded(){
		IsInterstisialsAdReady = true;
	}
	private void OnInterstisialsOpen()
	{
		IsInterstisialsAdOpen = true;
	}
	/// <summary>
	/// Loading starts again as soon as one closes, so an interstitial can be ready for the next
	/// ShowInterstitialAd.
	/// </summary>
	private void OnInterstisialsClosed()
	{
		IsInterstisialsAdOpen = false;
		Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}
}
