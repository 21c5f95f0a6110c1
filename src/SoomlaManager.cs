/*
 * Starts the in-app store from the ids set in the inspector, subscribes to its purchase events,
 * and logs each event to the console and to eventLog. When a market purchase matches the first
 * configured id, it saves the remove-ads flag and turns ads off at once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Soomla;
using Soomla.Store;

[Serializable]
public class Items
{
    /// <summary>
    /// Wraps one store purchase id so the list can be edited in the inspector.
    /// </summary>
    [SerializeField]
    public string purchaseId;
}

public class SoomlaManager : MonoBehaviour
{
   
    public Items[] inAppItem;
    /// <summary>
    /// Entries are joined with no separator.
    /// </summary>
    string eventLog = "<nothing>";

    // Use this for initialization
    void Start()
    {
        Debug.Log("Initialize Soomla Foo Purchase Items No-" + inAppItem.Length);
        // The whole inAppItem array goes to SoomlaCore, which GameController.Buy1 and Buy2 later
        // read through SoomlaCore.goods.
        SoomlaStore.Initialize(new SoomlaCore(inAppItem));
        //1-Purchase item
        StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;

        StoreEvents.OnMarketPurchase += OnMarketPurchase;

        StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;

        //4-Game item purchased
        StoreEvents.OnItemPurchased += OnItemPurchased;
    }

    public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);
        eventLog += "OnMarketPurchaseStarted: " + pvi.ItemId;
    }

    public void OnItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("OnItemPurchaseStarted: " + pvi.ItemId);
        eventLog += "OnItemPurchaseStarted: " + pvi.ItemId;
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string item, Dictionary<string, string> parameters)
    {
        Debug.Log("OnMarketPurchase: " + pvi.ItemId);

        // Only inAppItem[0] triggers remove-ads. The flag is stored in PlayerPrefs so the ad
        // checks in GameController see it, and hideAds plus HideBanner take effect in the running
        // session.
        if (pvi.ItemId==inAppItem[0].purchaseId)
        {
            Debug.Log("Test Purchased rmv Successfully !");
            PlayerPrefsX.SetBool("airport_parking_remove_ads", true);
            ConsoliAds.Instance.HideBanner();
            ConsoliAds.Instance.hideAds = true;
        }
        eventLog += "OnMarketPurchase: " + pvi.ItemId;
    }

    public void OnItemPurchased(PurchasableVirtualItem pvi, string item)
    {
        Debug.Log("OnItemPurchased: " + pvi.ItemId);
        eventLog += "OnItemPurchased: " + pvi.ItemId;
    }

    public void OnStoreControllerInitialized()
    {
        Debug.Log("OnStoreControllerInitialized");

        eventLog += "OnStoreControllerInitialized";
    }

    public void OnUnexpectedErrorInStore(string err)
    {

        Debug.Log("OnUnexpectedErrorInStore" + err);
        eventLog += "OnUnexpectedErrorInStore" + err;
    }
}
