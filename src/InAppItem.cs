/*
 * InAppItem is an asset that holds one product's market id, name and description. InAppStore wraps
 * the Soomla store statically. Init records each good by id and initializes Soomla. Purchases are
 * looked up by id, checked against isInited and bought. Soomla purchase and cancel events become
 * OnPurchaseEvent calls carrying a PurchaseResult. Prices are read from the market item that
 * StoreInfo holds for a good.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Soomla.Store;

[CreateAssetMenu (fileName = "InApp", menuName = "InAppItem")]
public class InAppItem: ScriptableObject
{
	public string productMarketId;
	public string productName;
	public string description;
}


public class InAppStore: MonoBehaviour
{
	/// <summary>
	/// Keyed by ItemId and filled only by Init. Dictionary.Add throws on a duplicate id, so calling
	/// Init again with goods it already has throws.
	/// </summary>
	private static Dictionary<string, PurchasableVirtualItem> inapps = new Dictionary<string, PurchasableVirtualItem> ();

	public static IStoreAssets storeAssets {get; private set; }

	/// <summary>
	/// Becomes true only after Init has passed Soomla its assets.
	/// </summary>
	public static bool isInited {
		get {
			return inited && storeAssets != null;
		}
	}

	public static bool isCallForRestorePurchaseByUser {
		get;
		private set;
	}

	public delegate void OnPurchase (string pductId, PurchaseResult result);

	public static event OnPurchase OnPurchaseEvent;

	private void Awake ()
	{
		// The object is kept across scene loads only if it wakes before Init has run. Each Awake
		// subscribes these handlers again.
		if (storeAssets == null) {
			DontDestroyOnLoad (gameObject);
		}

		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
	}

	void OnRestoreTransactionsStarted ()
	{
		Debug.LogWarning ("InAppStore OnRestoreTransactionsStarted ");
	}

	void OnRestoreTransactionsFinished (bool result)
	{
		Debug.LogWarning ("InAppStore OnRestoreTransactionsFinished " + result);
	}

	private static void OnUnexpectedStoreError (int val)
	{
		Debug.LogError ("InAppStore OnUnexpectedStoreError " + val);
	}

	private static bool inited = false;

	/// <summary>
	/// Both Soomla outcomes handled here end in NotifyResult. When no one subscribes to
	/// OnPurchaseEvent, the result is dropped.
	/// </summary>
	private static void OnMarketPurchaseCancelled (PurchasableVirtualItem item)
	{
		Debug.LogWarning ("InAppStore OnMarketPurchaseCancelled " + item.ItemId);
		NotifyResult (item.ItemId, PurchaseResult.Canceled);
	}


	private static void OnItemPurchased (PurchasableVirtualItem item, string info)
	{
		Debug.LogWarning ("InAppStore OnItemPurchased " + item.ItemId);
		NotifyResult (item.ItemId, PurchaseResult.Successfull);
	}

	private static void NotifyResult (string id, PurchaseResult result)
	{
		if (OnPurchaseEvent != null)
			OnPurchaseEvent (id, result);
	}


	/// <summary>
	/// inited is set last, so if SoomlaStore.Initialize throws, isInited stays false.
	/// </summary>
	public static void Init (VirtualGood[] goods)
	{
		for (int i = 0; i < goods.Length; i++) {
			var tmp = goods [i];

			inapps.Add (tmp.ItemId, tmp);
		}

		storeAssets = new StoreAssetsImpl (new VirtualCurrencyPack[0], goods);
		SoomlaStore.Initialize (storeAssets);
		inited = true;
	}

	/// <summary>
	/// Returns false for an unknown id without calling Soomla. True only means Buy was called; the
	/// outcome arrives later through OnPurchaseEvent.
	/// </summary>
	public static bool PurchaseVirtualGood (string id, string payload)
	{
		if (!inapps.ContainsKey (id)) {
			Debug.LogError ("No such product " + id);
			return false;
		}

		return Purchase (inapps [id], payload);
	}

	public static bool Purchase (PurchasableVirtualItem item, string payload)
	{
		if (!isInited) {
			Debug.LogError ("InAppStore is not inited! return");
			return false;
		}
		item.Buy (payload);
		return true;
	}

	public static void RestorePurchases ()
	{
		Debug.LogWarning ("InAppStore RestorePurchases");
		// The flag is set before the restore starts, so it is already true when the restore events
		// fire.
		isCallForRestorePurchaseByUser = true;
		SoomlaStore.RestoreTransactions ();
	}


	private static PurchaseWithMarket GetPWM (string id)
	{
		// Any exception from the lookup or the cast is logged and turned into null. An item whose
		// purchase type is not market-based also yields null.
		try {
			var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId (id);
			var pwm = item.PurchaseType as PurchaseWithMarket;

			return pwm;
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return null;
	}

	private static MarketItem GetMarketByItem (PurchasableVirtualItem item)
	{
		if (item == null) {
			Debug.LogError ("Item == null");
			return null;
		}
		return GetMarketByItem (item.ID);
	}

	private static MarketItem GetMarketByItem (string id)
	{
		var pwm = GetPWM (id);
		if (pwm == null)
			return null;
		return pwm.MarketItem;
	}

	/// <summary>
	/// Returns null when no market item exists, while the string overload returns an empty string
	/// for ids not registered in Init.
	/// </summary>
	public static string GetPriceByItem (PurchasableVirtualItem item)
	{
		var j = GetMarketByItem (item);
		if (j == null)
			return null;
		var res = j.MarketPriceAndCurrency;
		return res;
	}

	public static string GetPriceByItem (string id)
	{
		if (inapps.ContainsKey (id))
			return GetPriceByItem (inapps [id]);
		
		Debug.LogError ("No such product " + id);
		return string.Empty;
	}

	/// <summary>
	/// Of these values, the handlers here only produce Successfull and Canceled.
	/// </summary>
	public enum PurchaseResult
	{
		None,
		Successfull,
		Canceled,
		VerificationError,
		NetworkError,
		Last
	}

	/// <summary>
	/// Gives Soomla the goods and currency packs from Init, which passes an empty pack array, and
	/// no currencies or categories.
	/// </summary>
	public class StoreAssetsImpl : IStoreAssets
	{
		private VirtualCurrencyPack[] currencyPacks;
		private VirtualGood[] goods;

		public StoreAssetsImpl (VirtualCurrencyPack[] currencyPacks, VirtualGood[] goods)
		{
			this.currencyPacks = currencyPacks;
			this.goods = goods;
		}

		public int GetVersion ()
		{
			return 9;
		}

		public VirtualGood[] GetGoods ()
		{
			return goods;
		}

		public VirtualCurrencyPack[] GetCurrencyPacks ()
		{
			return currencyPacks;
		}

		public VirtualCurrency[] GetCurrencies ()
		{
			return new VirtualCurrency[0];
		}

		public VirtualCategory[] GetCategories ()
		{
			return new VirtualCategory[0];
		}
	}


}
