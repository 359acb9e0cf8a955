/*
 * Keeps the game's catalogue of six purchasable items and routes purchases and restores through a
 * CSIAPService. Init builds the catalogue, collects its SKUs and asks the service for store data,
 * whose prices then overwrite the built-in ones. Purchase and RestorePurchases store the caller's
 * callbacks in single fields and point the service's handlers at this class, so a later call
 * replaces earlier callbacks. Each successful purchase and each restored SKU goes through
 * CompletePurchase, which credits StateManager, saves, records two GA.API design events and fires
 * the purchase-complete callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour {

	public const string AMAZON 			= "amazon";
	public const string NONE 			= "none";
	public const string PLAY_PHONE 		= "playphone"; 
	public const string APPLE 			= "apple"; 
	public const string GOOGLE			= "google";

	public const string SKU_MOVES		= "com.melvelor.pop.moves";
	public const string SKU_ADS			= "com.melvelor.pop.ads";
	
	public const string SKU_RAINBOW_BALLOON 	= "com.melvelor.pop.rainbow";
	public const string SKU_MAGIC_WAND 			= "com.melvelor.pop.wand";
	public const string SKU_MAGIC_STAR 			= "com.melvelor.pop.star";
	public const string SKU_MAGIC_MOON 			= "com.melvelor.pop.moon";


	/// <summary>
	/// Concatenated into the design event names built in CompletePurchase, directly after the event
	/// prefix with no separator.
	/// </summary>
	public const string provider			= GOOGLE;

	private static List<string> _skus;
    /// <summary>
    /// Built on first read and cached in _skus; it holds the same six SKUs that CreateIAPs assigns,
    /// but in a different order.
    /// </summary>
    public static List<string> SKUS
    {
        get { 
			if(_skus == null)
			{
				_skus = new List<string>();
				_skus.Add(SKU_MOVES);
				_skus.Add(SKU_ADS);
				_skus.Add(SKU_RAINBOW_BALLOON);
				_skus.Add(SKU_MAGIC_WAND);
				_skus.Add(SKU_MAGIC_STAR);
				_skus.Add(SKU_MAGIC_MOON);
			}
			return _skus;
		}
    }

	private List<PopIAPData> _iaps;
    private List<string> _iapSKUs;
    private string _pricingPrefix;
    /// <summary>
    /// Filled either by the instance getter or by Start on a component already placed in a scene.
    /// </summary>
    private static IAPManager _instance;
    private CSIAPService _iapService;

    public delegate void PurchaseCompleteCallback(PopIAPData iap);
    private PurchaseCompleteCallback _OnPurchaseComplete;
    private PurchaseCompleteCallback _OnPurchaseCancelled;

    public delegate void RestoreCompleteCallback(List<PopIAPData> purchases);
    private RestoreCompleteCallback _OnRestoreComplete;
    private RestoreCompleteCallback _OnRestoreCancelled;

	//amazon
	public GameObject amazonGameCircleManager;

	//google
	public GameObject openIABEventManager;

    /// <summary>
    /// Returns the existing manager or, when none is set, creates a GameObject named IAPManager,
    /// adds this component and runs Init on it at once.
    /// </summary>
    public static IAPManager instance
    {
        get
        {
            if (_instance == null)
            {
				GameObject iapGameObject = new GameObject("IAPManager");
				_instance = iapGameObject.AddComponent<IAPManager>();
				_instance.Init();
            }

            return _instance;
        }
    }

	/// <summary>
	/// Throws UnityException when amazonGameCircleManager is assigned, which stops Init before any
	/// catalogue is built; otherwise it activates openIABEventManager, so that field must be set.
	/// </summary>
	private void CheckManagers()
	{
		if(amazonGameCircleManager != null)
		{
			throw new UnityException("Yo, amazonGameCircleManager shouldn't exist on this platform");
		}

		//google
		openIABEventManager.SetActive(true);
	}

    /// <summary>
    /// Order matters: the catalogue must exist before its SKUs are collected, and OnIAPDataRecieved
    /// is attached before RequestIAPData so the handler is in place when the service replies.
    /// </summary>
    private void Init()
    {
		CheckManagers();

		//should only be google really now.
		_pricingPrefix = string.Empty;

		_iapService = new MainStoresIAPService();

        CreateIAPs();

        // Follows catalogue order, so the SKUs are requested as wand, moon, star, balloon, moves,
        // ads.
        _iapSKUs = new List<string>();
        foreach (PopIAPData data in _iaps)
        {
            data.price = _pricingPrefix + data.price;
            _iapSKUs.Add(data.sku);
        }

        _iapService.OnIAPDataRecieved = OnIAPDataRecieved;
        _iapService.RequestIAPData(_iapSKUs);
    }

    void Start()
    {
        // Keeps the manager and its stored callbacks alive across scene loads.
        DontDestroyOnLoad(gameObject);
		Init();
        _instance = this;
    }

    /// <summary>
    /// Returns the first catalogue entry with the given type, or null. More Moves and Turn Off Ads
    /// both use PowerUp.none, so asking for none returns More Moves, which is added first.
    /// </summary>
    public PopIAPData GetIAPByType(StateManager.PowerUp type)
    {
        foreach (PopIAPData iap in _iaps)
        {
            if(iap.type == type)
            {
                return iap;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search by SKU; a SKU not in the catalogue gives null, which OnPurchaseFailed and
    /// OnRestoreFailed pass on as is.
    /// </summary>
    public PopIAPData GetIAPBySKU(string sku)
    {
        foreach (PopIAPData iap in _iaps)
        {
            if (iap.sku == sku)
            {
                return iap;
            }
        }
        return null;
    }

    /// <summary>
    /// Prices here stand until OnIAPDataRecieved replaces them with store prices. count is how many
    /// of the item's power-up a purchase grants and wandCount how many extra wands, e.g. Magic Star
    /// gives 3 stars and 1 wand.
    /// </summary>
    void CreateIAPs()
    {
        _iaps = new List<PopIAPData>();
        PopIAPData data = new PopIAPData();
        data.type = StateManager.PowerUp.wand;
        data.name = "Magic Wand";
        data.iconName = "buyMagicWand";
        data.price = "$0.99";
        data.description = "Make a balloon combine";
        data.description2 = "with any colour.";
        data.sku = SKU_MAGIC_WAND;
        data.count = 5;
        data.wandCount = 0;
        data.isConsumable = true;

        PopIAPData data3 = new PopIAPData();
        data3.type = StateManager.PowerUp.rainbowStar;
        data3.name = "Magic Star";
        data3.iconName = "buyRainbowStar";
        data3.price = "$0.99";
        data3.description = "Turn any balloon into a Star.";
        data3.description2 = "Combine with any colour.";
        data3.sku = SKU_MAGIC_STAR;
        data3.count = 3;
        data3.wandCount = 1;
        data3.isConsumable = true;

        PopIAPData data2 = new PopIAPData();
        data2.type = StateManager.PowerUp.rainbowMoon;
        data2.name = "Magic Moon";
        data2.iconName = "buyRainbowMoon";
        data2.price = "$2.99";
        data2.description = "Turn any balloon into a Moon.";
        data2.description2 = "Combine with any colour.";
        data2.sku = SKU_MAGIC_MOON;
        data2.count = 3;
        data2.wandCount = 1;
        data2.isConsumable = true;
		
	    PopIAPData data4 = new PopIAPData();
        data4.type = StateManager.PowerUp.rainbowBalloon;
        data4.name = "Magic Balloon";
        data4.iconName = "buyRainbowBalloon";
        data4.price = "$1.99";
        data4.description = "Turn any balloon into a Rainbow Balloon.";
        data4.description2 = "Combine with any colour.";
        data4.sku = SKU_RAINBOW_BALLOON;
        data4.count = 3;
        data4.wandCount = 1;
        data4.isConsumable = true;

        // More Moves has type none and is not the ads SKU, so CompletePurchase changes no
        // StateManager counts for it and only records events and fires the callback.
        PopIAPData data5 = new PopIAPData();
        data5.name = "More Moves";
        data5.type = StateManager.PowerUp.none;
        data5.count = 1;
        data5.sku = SKU_MOVES;
        data5.price = "$0.99";
        data5.isConsumable = true;

        // Turn Off Ads is recognised in CompletePurchase by its SKU, not by its type.
        PopIAPData data6 = new PopIAPData();
        data6.name = "Turn Off Ads";
        data6.type = StateManager.PowerUp.none;
        data6.count = 1;
        data6.sku = SKU_ADS;
        data6.price = "$3.99";

        // Adding order sets lookup priority in GetIAPByType and the order of SKUs sent to the
        // store.
        _iaps.Add(data);
        _iaps.Add(data2);
        _iaps.Add(data3);
        _iaps.Add(data4);
        _iaps.Add(data5);
        _iaps.Add(data6);
    }

    /// <summary>
    /// Only the SKU goes to the service; the result arrives later through OnPurchaseSuccessful or
    /// OnPurchaseFailed.
    /// </summary>
    public void Purchase(PopIAPData iap, PurchaseCompleteCallback OnPurchaseComplete, PurchaseCompleteCallback OnPurchaseCancelled)
    {
        Debug.Log("purchasing " + iap.name);
        _OnPurchaseComplete = OnPurchaseComplete;
        _OnPurchaseCancelled = OnPurchaseCancelled;
        _iapService.OnPurchaseSuccessful = OnPurchaseSuccessful;
        _iapService.OnPurchaseFailed = OnPurchaseFailed;
        _iapService.PurchaseIAP(iap.sku);
    }

    /// <summary>
    /// Stores the callbacks and rebinds the service handlers the same way as Purchase; the outcome
    /// comes back as a SKU list through OnRestoreComplete or OnRestoreFailed.
    /// </summary>
    public void RestorePurchases(RestoreCompleteCallback onRestoreComplete, RestoreCompleteCallback onRestoreFailed)
    {
        _OnRestoreComplete = onRestoreComplete;
        _OnRestoreCancelled = onRestoreFailed;
        _iapService.OnRestoreComplete = OnRestoreComplete;
        _iapService.OnRestoreFailed = OnRestoreFailed;
        _iapService.RestorePurchases();
    }

    /// <summary>
    /// Each restored SKU is credited through CompletePurchase, so the purchase-complete callback
    /// from the last Purchase call, if any, fires once per SKU before the restore callback receives
    /// the whole list in the same order.
    /// </summary>
    void OnRestoreComplete(List<string> skus)
    {
        List<PopIAPData> results = new List<PopIAPData>();

        foreach (string sku in skus)
        {
            Debug.Log("restoring " + sku);
            PopIAPData iapData = GetIAPBySKU(sku);
            CompletePurchase(iapData);
            results.Add(iapData);
        }

        _OnRestoreComplete(results);
    }

    /// <summary>
    /// Maps the failed SKUs to catalogue entries without crediting anything; unknown SKUs appear as
    /// null entries.
    /// </summary>
    void OnRestoreFailed(List<string> skus)
    {
        List<PopIAPData> results = new List<PopIAPData>();

        foreach (string sku in skus)
        {
            PopIAPData iapData = GetIAPBySKU(sku);
            results.Add(iapData);
        }

        _OnRestoreCancelled(results);
    }
    
    /// <summary>
    /// Entries with an empty SKU or price, or with a SKU not in the catalogue, are skipped, so
    /// those items keep their built-in price.
    /// </summary>
    void OnIAPDataRecieved(List<PopIAPData> iapDataList)
    {
        Debug.Log("item data request finished");
        foreach (PopIAPData data in iapDataList)
        {
            Debug.Log(data.sku);
            if(!string.IsNullOrEmpty(data.sku) && !string.IsNullOrEmpty(data.price))
            {
                PopIAPData iap = GetIAPBySKU(data.sku);
                if (iap != null)
                {
                    iap.price = data.price;
                }
            }
        }
    }

	void OnPurchaseFailed(string sku)
	{
		Debug.Log("purchase failed: " + sku);
		if (_OnPurchaseCancelled != null)
		{
			_OnPurchaseCancelled(GetIAPBySKU(sku));
		}
	}
	/// <summary>
	/// Looks up the catalogue entry and hands it to CompletePurchase, which also fires the stored
	/// completion callback.
	/// </summary>
	void OnPurchaseSuccessful(string sku)
	{
		Debug.Log("purchase successful: " + sku);

        PopIAPData iap = GetIAPBySKU(sku);

        CompletePurchase(iap);
	}

	/// <summary>
	/// Power-up items add count of their own type and then wandCount wands, e.g. Magic Wand adds 5
	/// wands and then 0 more; the ads SKU turns ads off. Either branch saves before the events and
	/// callback run.
	/// </summary>
	private void CompletePurchase(PopIAPData iap)
	{
        if (iap.type != StateManager.PowerUp.none)
        {
            StateManager.AddToPowerUpCount(iap.type, iap.count);
			StateManager.AddToPowerUpCount(StateManager.PowerUp.wand, iap.wandCount);
            StateManager.Save();
		}
		else if (iap.sku == SKU_ADS)
		{
            StateManager.SetAds(false);
            StateManager.Save();
		}

		// -1 is sent as the level value when no level is current.
		float level = -1;
		if(StateManager.currentLevel != null)
		{
			level = StateManager.currentLevel.number;
		}

		GA.API.Design.NewEvent("powerUpPurchased" + provider + ":" + iap.type, level);
		// totalTime is divided by 60 for this event, e.g. 300 becomes 5.
		GA.API.Design.NewEvent("powerUpPurchasedTimed" + provider + ":" + iap.type, StateManager.totalTime / 60f);

		if (_OnPurchaseComplete != null) 
		{
			_OnPurchaseComplete(iap);
		}
	}
}
