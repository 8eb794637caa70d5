// Stand-in for the Android plugin that the scripts call: its singletons, analytics, AdMob ads,
// in-app billing and the share intent. Each service prints what it does. Billing answers a frame
// later; every purchase answers unpaid, and the inventory holds only what a test puts there.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Pattern {

	public class Singleton<T> where T : class, new() {
		private static T instance;

		public static T Instance => instance ??= new T();
	}
}

public class AndroidGoogleAnalytics {
	public void StartTracking(){
		Console.WriteLine("analytics: start tracking");
	}

	public void SendTiming(string _category, long _time){
		Console.WriteLine("analytics: timing " + _category + " " + _time);
	}

	public void SetKey(string _key, string _value){
		Console.WriteLine("analytics: key " + _key + "=" + _value);
	}

	public void SendEvent(string _category, string _action, string _label){
		Console.WriteLine("analytics: event " + _category + "/" + _action + "/" + _label);
	}
}

public enum GADBannerSize {
	MEDIUM_RECTANGLE
}

public class GoogleMobileAdBanner {
	public int id;
	public bool IsOnScreen;

	public void Show(){
		IsOnScreen = true;
		Console.WriteLine("banner " + id + ": show");
	}

	public void Hide(){
		IsOnScreen = false;
		Console.WriteLine("banner " + id + ": hide");
	}

	public void SetBannerPosition(int _x, int _y){
		Console.WriteLine("banner " + id + ": at " + _x + "," + _y);
	}

	public void Refresh(){
		Console.WriteLine("banner " + id + ": refresh");
	}
}

public class AndroidAdMobController {
	public event Action OnInterstitialLoaded = delegate { };
	public event Action OnInterstitialOpened = delegate { };
	public event Action OnInterstitialClosed = delegate { };
	private bool isInterstitialLoaded;
	private int count_banners;

	public void Init(string _bannersUnitId){
		Console.WriteLine("ads: init " + _bannersUnitId);
	}

	public void SetInterstisialsUnitID(string _unitId){
		Console.WriteLine("ads: interstitial unit " + _unitId);
	}

	public void LoadInterstitialAd(){
		Console.WriteLine("interstitial: load");
		isInterstitialLoaded = true;
		OnInterstitialLoaded();
	}

	/// <summary>
	/// Here Opened and Closed both fire inside this call, whereas a real interstitial closes only
	/// when the player dismisses it.
	/// </summary>
	public void ShowInterstitialAd(){
		if (!isInterstitialLoaded) {
			return;
		}
		isInterstitialLoaded = false;
		Console.WriteLine("interstitial: show");
		OnInterstitialOpened();
		OnInterstitialClosed();
	}

	public GoogleMobileAdBanner CreateAdBanner(int _x, int _y, GADBannerSize _size){
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = ++count_banners };
		Console.WriteLine("banner " + banner.id + ": created at " + _x + "," + _y + " " + _size);
		return banner;
	}

	public void DestroyBanner(int _id){
		Console.WriteLine("banner " + _id + ": destroyed");
	}
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class BillingResult {
	public bool isSuccess;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory {
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager : SA.Pattern.Singleton<AndroidInAppPurchaseManager> {
	public static Action<BillingResult> ActionProductPurchased;
	public static Action<BillingResult> ActionProductConsumed;
	public static Action<BillingResult> ActionBillingSetupFinished;
	public static Action<BillingResult> ActionRetrieveProducsFinished;
	public AndroidInventory Inventory = new AndroidInventory();

	public void AddProduct(string _SKU){
		Console.WriteLine("billing: product " + _SKU);
	}

	public void LoadStore(){
		Console.WriteLine("billing: load store");
		PlayerLoop.Later(() => ActionBillingSetupFinished?.Invoke(new BillingResult { isSuccess = true }));
	}

	public void RetrieveProducDetails(){
		PlayerLoop.Later(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult { isSuccess = true }));
	}

	public void Purchase(string _SKU){
		Console.WriteLine("billing: purchase " + _SKU + ": unpaid");
		PlayerLoop.Later(() => ActionProductPurchased?.Invoke(new BillingResult { purchase = new GooglePurchaseTemplate { SKU = _SKU } }));
	}

	public void Consume(string _SKU){
		Console.WriteLine("billing: consume " + _SKU + ": not owned");
		PlayerLoop.Later(() => ActionProductConsumed?.Invoke(new BillingResult { purchase = new GooglePurchaseTemplate { SKU = _SKU } }));
	}
}

public static class AndroidSocialGate {
	public static void StartShareIntent(string _caption, string _message, string _subject){
		Console.WriteLine("share: " + _caption + " | " + _message);
	}
}
