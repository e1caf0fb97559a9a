/*
 * Maps player cars to store products and runs car purchases through InAppStore. Start turns every
 * configured pair into a lifetime good and registers them all with InAppStore.Init, which must
 * happen before any purchase. Purchase stores a single static callback, and onPurchaseResult later
 * resolves it from InAppStore.OnPurchaseEvent and unlocks the car on success. The static lookups
 * reach the list through the singleton instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Soomla.Store;

public class CarStore : SingletonMonoBehaviour<CarStore>
{
	[Serializable]
	public class CarInApp
	{
		public PlayerCar car;
		public InAppItem inAppInfo;
	}

	[SerializeField]
	private List<CarInApp> carInApps;

	/// <summary>
	/// Holds one pending purchase at a time; a second Purchase before a result arrives replaces the
	/// first callback.
	/// </summary>
	private static Action<bool> callbackCached;
	private static string currentCarID;

	private void Start ()
	{
		var goods = new List<VirtualGood> ();
		
		for (int i = 0; i < carInApps.Count; i++) {
			var inApp = carInApps [i];
			var info = inApp.inAppInfo;

			// The item id and the market product id are both productMarketId, so the ids reported
			// in purchase events match FindInAppById.
			var g = new LifetimeVG (
				        info.productName,
				        info.description,
				        info.productMarketId,
				        new PurchaseWithMarket (
					        info.productMarketId,
					        0));

			goods.Add(g);
		}

		InAppStore.Init (goods.ToArray ());
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		InAppStore.OnPurchaseEvent += onPurchaseResult;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		InAppStore.OnPurchaseEvent -= onPurchaseResult;
	}

	/// <summary>
	/// An id with no matching car reports false even when the store reported success. The callback
	/// runs at most once and is then cleared.
	/// </summary>
	private static void onPurchaseResult (string pductId, InAppStore.PurchaseResult result)
	{
		Debug.LogWarningFormat ("onPurchaseResult pductId => {0}    result => {1}", pductId, result);
		var success = result == InAppStore.PurchaseResult.Successfull;

		var inapp = FindInAppById (pductId);

		if (inapp == null) {
			Debug.LogError ("not found car for " + pductId);
			success = false;
		} else if (success) {
			PlayerProfile.instance.UnlockCar (inapp.car.name, recordOnServer : true);
		}

		if (callbackCached != null) {
			callbackCached (success);
			callbackCached = null;
		}
	}



	/// <summary>
	/// Returns an empty string when the car has no product; otherwise the market price text comes
	/// from InAppStore.
	/// </summary>
	public static string GetCarPrice (PlayerCar car)
	{
		var inApp = FindInAppByCar (car);

		if (inApp == null) {
			Debug.LogError ("not found car " + car.name);
			return string.Empty;
		}

		return InAppStore.GetPriceByItem (inApp.inAppInfo.productMarketId);
	}

	/// <summary>
	/// When the car name is unknown, the callback runs at once with false and the store is never
	/// called.
	/// </summary>
	public static void Purchase (string carName, Action<bool> callback)
	{
		var inapp = FindInAppByCarName (carName);

		if (inapp == null) {
			Debug.LogError ("not found car " + carName);

			callback (false);
			callback = null;
			return;
		}

		Debug.LogWarning ("CarStore try to purchase " + carName);

		callbackCached = callback;
		currentCarID = inapp.inAppInfo.productMarketId;
		InAppStore.PurchaseVirtualGood (inapp.inAppInfo.productMarketId, string.Empty);
	}

	private static CarInApp FindInAppByCarName (string carName)
	{
		return instance._FindInAppByCarName (carName);
	}

	private static CarInApp FindInAppByCar (PlayerCar car)
	{
		// Matching is by car name, so two entries with the same name return the first one.
		return instance.carInApps.Find (a => a.car.name == car.name);
	}

	private static CarInApp FindInAppById (string id)
	{
		return instance.carInApps.Find (a => a.inAppInfo.productMarketId == id);
	}

	public CarInApp _FindInAppByCarName (string carName)
	{
		return carInApps.Find (a => a.car.name == carName);
	}

	/// <summary>
	/// Entries are keyed by car name, and an existing entry only gets its product replaced. Entries
	/// added after Start are not part of the goods passed to InAppStore.Init.
	/// </summary>
	public void AddInAppIfNotExist (PlayerCar playerCar, InAppItem inApp)
	{
		var tmp = carInApps.Find (a => a.car.name == playerCar.name);

		if (tmp == null) {
			carInApps.Add (new CarInApp {
				car = playerCar,
				inAppInfo = inApp
			});
		} else {
			tmp.inAppInfo = inApp;
		}
	}
}
