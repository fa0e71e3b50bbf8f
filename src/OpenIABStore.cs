/*
 * Singleton MonoBehaviour that connects the game to Unity IAP through IStoreListener. Awake keeps
 * a single instance across scene loads and builds a local receipt validator. Start registers the
 * three subscription product ids from Store and begins initialization. OnInitialized stores the
 * controller, which StartPurchase, getLocalizeCost and CheckItem all need. IsSubscribeEnable
 * validates stored receipts and writes IsPurchasedActive onto the shared Store items.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class OpenIABStore : MonoBehaviour, IStoreListener
{
	const string googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	public static OpenIABStore Instance;

	private IStoreController m_Controller;
	private bool m_IsGooglePlayStoreSelected;
	private int m_SelectedItemIndex = -1;
	private string m_LastTransationID;
	private string m_LastReceipt;
	private bool m_IsLoggedIn;

	private bool m_PurchaseInProgress;
	private CrossPlatformValidator validator;
	
	void Awake()
	{
		// A second instance destroys its own object, so the first one keeps receiving store
		// callbacks.
		if (Instance != null && Instance != this)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}

		// Validates receipts locally against the generated tangle data and the app's bundle
		// identifier.
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(),AppleTangle.Data(), Application.bundleIdentifier);
	}

	void Start()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		var googlePlayConfiguration = builder.Configure<IGooglePlayConfiguration>();
		googlePlayConfiguration.SetPublicKey(googlePublicKey);
		builder.AddProduct(Store.subscription_week.productID, ProductType.Subscription);
		builder.AddProduct(Store.subscription_month.productID, ProductType.Subscription);
		builder.AddProduct(Store.subscription_year.productID, ProductType.Subscription);
		// Initialization is asynchronous; the result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Needs m_Controller, which is set only after OnInitialized.
	/// </summary>
	public void StartPurchase(StoreItem item)
	{
		m_PurchaseInProgress = true;
		m_Controller.InitiatePurchase(item.productID);
	}

	#region IStoreLitener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;


		// Logs the metadata of each purchasable product.
		foreach(var product in controller.products.all){
			if(product.availableToPurchase){
				Debug.Log(string.Join(" - ", new []{
					product.metadata.localizedTitle,
					product.metadata.localizedDescription,
					product.metadata.isoCurrencyCode,
					product.metadata.localizedPrice.ToString(),
					product.metadata.localizedPriceString,
					product.transactionID,
					product.receipt
				}));
			}
		}
	}

	/// <summary>
	/// Returns the store's localized price text; it needs an initialized controller and a
	/// registered product id.
	/// </summary>
	public string getLocalizeCost(string productId){
		return m_Controller.products.WithID(productId).metadata.localizedPriceString;
	}

	/// <summary>
	/// Refreshes all three items before reading them, then reports whether any subscription is
	/// active.
	/// </summary>
	public bool IsSubscribeEnable()
	{
		CheckItem(Store.subscription_week);
		CheckItem(Store.subscription_month);
		CheckItem(Store.subscription_year);
		return Store.subscription_month.IsPurchasedActive || Store.subscription_week.IsPurchasedActive || Store.subscription_year.IsPurchasedActive;
	}

	/// <summary>
	/// Only the first receipt whose product id matches is used. A Google Play receipt in the
	/// Purchased state sets the flag true, and any other receipt type sets it false. With no
	/// receipt, or when an exception is thrown, the flag keeps its previous value.
	/// </summary>
	private void CheckItem(StoreItem item)
	{
		try
		{
			if (m_Controller != null)
			{
				var product = m_Controller.products.WithID(item.productID);
				if (product != null && !string.IsNullOrEmpty(product.receipt))
				{
					var receipts = validator.Validate(product.receipt);
					foreach(var receipt in receipts)
					{
					if (receipt.productID.Equals(item.productID))
					{
						var googlePlayReceipt = receipt as GooglePlayReceipt;
						item.IsPurchasedActive = googlePlayReceipt != null && googlePlayReceipt.purchaseState == GooglePurchaseState.Purchased;
						return;
						}
					}
				}
			}
			else
			{
				// Until the controller is ready, this schedules IsSubscribeEnable by name to run
				// again after 5 seconds, once for each item checked.
				Invoke("IsSubscribeEnable",5);
			}
		}
		catch{}
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log(r);
		m_PurchaseInProgress = false;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log("No products available for purchase!");
				break;
		}
	}

	/// <summary>
	/// Validates and logs each receipt, and returns Complete whether or not validation throws, so
	/// Unity IAP treats the transaction as finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var g_IsPurchaseValid = true;
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		
		try {
			var result = validator.Validate(e.purchasedProduct.receipt);
			// For informational purposes, we list the receipt(s)
			foreach(IPurchaseReceipt productReceipt in result) {
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException) {
			Debug.Log("Invalid receipt, not unlocking content");
			g_IsPurchaseValid = false;
		}

		return PurchaseProcessingResult.Complete;
	}

	public void Valid(StoreItem item)
	{
	}

	#endregion IStoreLitener

	#region OpenIAB Listener methods

	public void LoginSucceeded(string token)
	{
		Debug.Log("LoginSucceeded");
		m_IsLoggedIn = true;
	}

	public void RegisterSucceeded(string cmUserName)
	{
		Debug.Log("RegisterSucceeded: cmUserName = " + cmUserName);
	}

	public void RegisterFailed(FastRegisterError error, string errorMessage)
	{
		Debug.Log("RegisterFailed: error = " + error + ", errorMessage = " + errorMessage);
	}

	#endregion OpenIAB Listener methods
}
