/*
 * Static glue between the Android in-app purchase plugin and the remove-ads preference. init,
 * called from Core.Awake, registers the remove-ads product, subscribes to plugin events and loads
 * the store; repeated calls do nothing. When billing setup succeeds, it requests product details.
 * When those arrive, isInited turns true and each owned purchase is replayed through SKUApplay. A
 * successful remove-ads purchase or restore stores "Ads" = 1 in PlayerPrefs, which
 * GoogleAdMobManager checks before loading or showing ads.
 */
using UnityEngine;

public class GoogleBillingManager : MonoBehaviour {

	public const string PURCHAS_REMOVE_ADS = "remove_ad";
    public const string PURCHAS_1 = "pay_1";
    public const string PURCHAS_2 = "pay_2";
    public const string PURCHAS_3 = "pay_3";
    public const string PURCHAS_4 = "pay_4";

	private static bool ListnersAdded;
	private static bool _isInited = false;

	public static void init() {
		if (ListnersAdded) return;
		AndroidInAppPurchaseManager.Instance.AddProduct (PURCHAS_REMOVE_ADS);
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		AndroidInAppPurchaseManager.Instance.LoadStore();
		ListnersAdded = true;
	}

	//--------------------------------------
	//  Public Methods
	//--------------------------------------

	public static void purchase(string SKU) {
		AndroidInAppPurchaseManager.Instance.Purchase(SKU);
	}

	public static void consume(string SKU) {
		AndroidInAppPurchaseManager.Instance.Consume(SKU);
	}


	//--------------------------------------
	//  Get / Set
	//--------------------------------------


	public static bool isInited {
		get {
			return _isInited;
		}
	}

	//--------------------------------------
	// EVENTS
	//--------------------------------------


	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// Other SKUs change nothing here.
		if(purchase.SKU == PURCHAS_REMOVE_ADS){
			PlayerPrefs.SetInt("Ads",1);
		}
	}

	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {

	}
	
	private static void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		} else {

		}
	}
	
	private static void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		} else {

		}
	}

	private static void OnBillingConnected(BillingResult result) {
		// Each one-shot handler unsubscribes itself first, so a repeated setup event does not
		// start the chain again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.isSuccess) {
			
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			
		} else {

		}
	}

	
	private static void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if(result.isSuccess) {
			_isInited = true;
			
			// Owned purchases come from the store inventory, so remove-ads comes back without
			// buying again, for example after the preferences are cleared.
			foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases) {
				SKUApplay(purchase.SKU);
			}
			
		} else {

		}

	}

	private static void SKUApplay(string _SKU){
		if(_SKU == PURCHAS_REMOVE_ADS){
			PlayerPrefs.SetInt("Ads",1);
		}
	}
}
