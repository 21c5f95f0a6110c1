// Stand-in for the Soomla store (billing service), which can't be had here. It holds the goods
// that the game hands it and raises the purchase-started events, but it takes no payment: every
// purchase answers unpaid. Only a test's own call raises a paid purchase event.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public class PurchasableVirtualItem
	{
		public string ItemId;
		public PurchasableVirtualItem (string itemId) { ItemId = itemId; }
	}

	public interface IStoreAssets
	{
		PurchasableVirtualItem[] GetGoods ();
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted, OnItemPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
	}

	public static class SoomlaStore
	{
		internal static PurchasableVirtualItem[] goods = new PurchasableVirtualItem[0];

		public static void Initialize (IStoreAssets storeAssets)
		{
			goods = storeAssets.GetGoods ();
			Engine.Log ("store initialized with " + string.Join (", ", goods.Select (g => g.ItemId)));
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem (string itemId)
		{
			var good = SoomlaStore.goods.First (g => g.ItemId == itemId);
			StoreEvents.OnItemPurchaseStarted?.Invoke (good);
			StoreEvents.OnMarketPurchaseStarted?.Invoke (good);
			Engine.Log ("purchase of " + itemId + " not paid");
		}
	}
}
