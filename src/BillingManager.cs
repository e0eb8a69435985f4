/*
 * Wraps Unity IAP in a scene-persistent singleton MonoBehaviour. Init reads the debug flag and
 * registers every entry of Products_SKU with a ConfigurationBuilder. UnityPurchasing then answers
 * asynchronously through OnInitialized, which stores the controller and extension provider in
 * static fields that IsInitialized checks. Purchase maps an enum value to its store id and starts
 * a purchase. The store reports back through ProcessPurchase or OnPurchaseFailed, which save
 * non-consumable state to PlayerPrefs, switch AdMob on ManagerGoogle and raise the static
 * callbacks.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;
using FenveFen;

public class BillingManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// GetProduct returns Empty when no store id matches, so Empty must stay and must not be given
	/// an entry in Products_SKU.
	/// </summary>
	public enum Products
	{
		Empty, //don't delete this item
		SKU_ADMOB
	}

	public struct ProductProperties
	{
		public string sku;
		public ProductType type;

		public ProductProperties(string sku, ProductType type)
		{
			this.sku = sku;
			this.type = type;
		}

		public override string ToString()
		{
			return sku + " [" + type + "]";
		}
	}
	
	/// <summary>
	/// The bool is true when the product's registered type is Consumable, as worked out by
	/// GetProductType.
	/// </summary>
	public static Action<Products, bool> OnPurchaseSucceded; //callback on succeded purchase. second parameter 'consumable'
	public static Action<Products, bool> OnPurchaseCancelled; //callback on canceled purchase. second parameter 'consumable'
	public static Action OnPurchaseFailure; // callback on failure.
	
//	Google
	private static string PUBLIC_KEY = string.Empty;
	
	//link your android product to sku
	private static Dictionary<Products, ProductProperties> Products_SKU = new Dictionary<Products, ProductProperties>()
	{
		{ Products.SKU_ADMOB, new ProductProperties("admob", ProductType.NonConsumable) }, 
	};
	
	/// <summary>
	/// Stays false until Init runs, so only error messages are logged before then.
	/// </summary>
	private bool debug_mode;
	
	/// <summary>
	/// Both fields are static and are set together in OnInitialized, so this stays false until the
	/// store's asynchronous initialization has succeeded.
	/// </summary>
	public bool IsInitialized
	{
		get { return m_StoreController != null && m_StoreExtensionProvider != null; }
	}
	
	/// <summary>
	/// Does a linear, case-sensitive search over the map values: "admob" gives SKU_ADMOB, while
	/// "Admob" or any unknown id gives Empty.
	/// </summary>
	private Products GetProduct(string sku_alias)
	{
		foreach (var pair in Products_SKU)
		{
			var sku = pair.Value.sku;

			if (sku.Equals(sku_alias))
			{
				return pair.Key;
			}
		}
		return Products.Empty;
	}
	
	/// <summary>
	/// Copies the map values into an array in the dictionary's enumeration order, one slot per
	/// entry.
	/// </summary>
	private ProductProperties[] GetProductIdentifiers()
	{
		ProductProperties[] identifiers = new ProductProperties[Products_SKU.Count];
		int i = 0;
		foreach (var pair in Products_SKU)
			identifiers[i++] = pair.Value;
		return identifiers;
	}
	
	/// <summary>
	/// Errors are logged whatever debug_mode is; other messages are logged only when debug_mode is
	/// on.
	/// </summary>
	private void DebugLog(string s, bool error = false)
	{
		if (debug_mode || error)
		{
			if (error)
				Debug.LogError("BillingManager: " + s);
			else
				Debug.Log("BillingManager: " + s);
		}
	}
	
	/// <summary>
	/// Created lazily: it reuses a BillingManager already in the scene, or else makes a new
	/// GameObject named after the type and adds one.
	/// </summary>
	public static BillingManager Instance
	{
		get
		{
			if (instance == null)
			{
				var managers = FindObjectOfType<BillingManager>();

				if (managers == null)
				{
					var go = new GameObject(typeof(BillingManager).Name);
					managers = go.AddComponent<BillingManager>();
				}
				
				SetInstance(managers);
			}
			
			return instance;
		}
	}
	
	private static void SetInstance(BillingManager manager)
	{
		instance = manager;
		//comment following if you want to destroy BillingManager object when goto another scene
		DontDestroyOnLoad(instance.gameObject);
	}
	
	/// <summary>
	/// Each Awake overwrites the static instance, so the component that awoke last becomes
	/// Instance.
	/// </summary>
	void Awake()
	{
		SetInstance(this);
		if (instance != this)
			DebugLog("BillingManager: not allowed multiple instances", true);
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Must run before Purchase can work. Later calls re-read the debug flag, but
	/// InitializePurchasing returns at once when the store is already initialized.
	/// </summary>
	public void Init()
	{
		debug_mode = ProjectSettingsManager.settings.billing_manager_debug;
		
		InitializePurchasing();
	}
	
		
	#region Purchase	
	/// <summary>
	/// When the store is not initialized, this logs an error and starts Init but does not remember
	/// the request, so the caller has to call Purchase again after OnInitialized.
	/// </summary>
	public void Purchase(Products product)
	{
		DebugLog("Trying to purchase " + product);
		
		if(IsInitialized)
		{
			ProductProperties prop;
			if (Products_SKU.TryGetValue(product, out prop))
			{
				BuyProductID(prop.sku);
			}
			else
			{
				DebugLog("Purchase " + product + " failed - no identifier found", true);
			}
			DebugLog("Purchase " + prop);
		}
		else
		{
			DebugLog(product + " purchase failed, not initialized", true);
			Init();
		}
	}
	
	[Obsolete("Use Purchase(Products product) instead.")]
	public void PurchaseSubscription(Products product)
	{
		Purchase(product);
	}
	
	/// <summary>
	/// Runs from ProcessPurchase with the store product id. An unknown id becomes Empty, which
	/// GetProductType reports as NonConsumable, so its state is saved under the Empty key.
	/// </summary>
	private void PurchaseSucceded(string sku)
	{
		DebugLog("purchaseSuccededEvent: '" + sku + "'");
		Products prod = GetProduct(sku);
		bool consumable = GetProductType(prod) == ProductType.Consumable;
		SavePurchaseState(prod, consumable, true);
		
		// AdMob is switched off through ManagerGoogle before the subscribers are notified.
		switch (prod)
		{
		case Products.SKU_ADMOB:
			ManagerGoogle.Instance.DisableAdmob();
			break;
		}
		
		if (OnPurchaseSucceded != null)
			OnPurchaseSucceded(prod, consumable);
	}
	
	private void purchaseCancelled(string sku)
	{
		DebugLog("purchaseCanceledEvent: '" + sku + "'");
		
		Products prod = GetProduct(sku);
		bool consumable = GetProductType(prod) == ProductType.Consumable;
		SavePurchaseState(prod, consumable, true);
		
		// For SKU_ADMOB this turns AdMob back on before the cancel callback is raised.
		switch (prod)
		{
		case Products.SKU_ADMOB:
			ManagerGoogle.Instance.EnableAdmob();
			break;
		}
		
		if (OnPurchaseCancelled != null)
			OnPurchaseCancelled(prod, consumable);
	}
	
	private void PurchaseFailed()
	{
		if (OnPurchaseFailure != null)
			OnPurchaseFailure();
	}
	
	public ProductType GetProductType(string sku)
	{
		Products prod = GetProduct(sku);
		return GetProductType(prod);
	}
	
	/// <summary>
	/// Any product without a map entry, Empty among them, falls back to NonConsumable.
	/// </summary>
	public ProductType GetProductType(Products prod)
	{
		ProductType type = ProductType.NonConsumable;
		ProductProperties sku;
		if (Products_SKU.TryGetValue(prod, out sku))
			type = sku.type;
			
		return type;
	}
	
	
	public static bool IsProductPurchased(Products prod)
	{
		//version for unbought app (free version)
		return true;
	}
	
	/// <summary>
	/// Only non-consumables are stored, as 1 or 0. For example, SKU_ADMOB is written under
	/// "BillingManager:Product:SKU_ADMOB".
	/// </summary>
	private static void SavePurchaseState(Products prod, bool is_consumable, bool is_purchased)
	{
		if (!is_consumable)
			PlayerPrefs.SetInt(GetProductAlias(prod), is_purchased ? 1 : 0);
	}
	
	private static string GetProductAlias(Products prod)
	{
		return "BillingManager:Product:" + prod.ToString();
	}
	#endregion //Purchase
	
	#region Implementation
	/// <summary>
	/// Adds each product by store id and type, then passes the builder to
	/// UnityPurchasing.Initialize. The result arrives later in OnInitialized or OnInitializeFailed.
	/// </summary>
	private void InitializePurchasing()
	{
		if (IsInitialized) return;
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		var products = GetProductIdentifiers();
		
		DebugLog("Products enqued: " + Utils.ConvertToString(products));
		for (int i = 0; i < products.Length; i++)
		{
			string sku = products[i].sku;
			ProductType type = products[i].type;
			DebugLog("Adding product " + sku + " as " + type);
			builder.AddProduct(sku, type);
		}

		UnityPurchasing.Initialize(this, builder);
	}
	
	/// <summary>
	/// The product must exist in the store catalogue and be availableToPurchase. The outcome
	/// arrives later in ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	private void BuyProductID(string productId)
	{
		if (IsInitialized)
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				DebugLog(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				DebugLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", true);
			}
		}
		else
		{
			DebugLog("BuyProductID FAIL. Not initialized.", true);
		}
	}
	
	/// <summary>
	/// Runs only on iPhone and OSX players. Restored transactions come back through
	/// ProcessPurchase, and the completion callback here only logs its bool result.
	/// </summary>
	public void RestoreProducts()
	{
		if (!IsInitialized)
		{
			DebugLog("RestorePurchases FAIL. Not initialized.", true);
			return;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			DebugLog("RestorePurchases started ...");
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
				DebugLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			DebugLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, true);
		}
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		DebugLog("OnInitialized: PASS");
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}
	
	/// <summary>
	/// This only logs the error. IsInitialized stays false, so the next Purchase calls Init again.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		DebugLog("OnInitializeFailed InitializationFailureReason:" + error, true);
	}
	
	/// <summary>
	/// Returning Complete tells Unity IAP that the purchase is finished, so all entitlement work
	/// must be done synchronously in PurchaseSucceded before this returns.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		PurchaseSucceded(args.purchasedProduct.definition.id);
		
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// The log uses the store-specific id, and subscribers are told only that a failure happened,
	/// without the product or the reason.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		DebugLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), true);
		PurchaseFailed();
	}
	
	
	/// <summary>
	/// Static, so the store objects are shared by every BillingManager component.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	#endregion //Implementation
	
	private bool _isInitialized;
	private static BillingManager instance;
}
