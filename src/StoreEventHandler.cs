/*
 * Subscribes its handlers to the Soomla StoreEvents when constructed, and forwards completed
 * market purchases to CoinStore.instance when one exists. The other handlers only write a debug
 * log line or do nothing. Each construction adds another set of subscriptions and none are ever
 * removed, so every instance adds its own handler calls for each event.
 */
using System.Collections.Generic;
using Soomla;
using Soomla.Store;
using UnityEngine;

public class StoreEventHandler {

    /// <summary>
    /// Subscribes eighteen handlers; onUnexpectedStoreError, onMarketPurchaseDeferred and
    /// onVerificationStarted are not subscribed by this constructor.
    /// </summary>
    public StoreEventHandler() {
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketRefund += onMarketRefund;
        StoreEvents.OnItemPurchased += onItemPurchased;

        StoreEvents.OnGoodEquipped += onGoodEquipped;
        StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
        StoreEvents.OnGoodUpgrade += onGoodUpgrade;
        StoreEvents.OnBillingSupported += onBillingSupported;
        StoreEvents.OnBillingNotSupported += onBillingNotSupported;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
 
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;

        StoreEvents.OnMarketPurchaseCancelled  += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;

        StoreEvents.OnIabServiceStarted += onIabServiceStarted;
        StoreEvents.OnIabServiceStopped += onIabServiceStopped;

    }


    public void onUnexpectedStoreError(int errorCode) {

    }

    /// <summary>
    /// Passes the item, payload and extra data unchanged to CoinStore.instance.OnPurchaseComplete;
    /// without a CoinStore instance the purchase is only logged.
    /// </summary>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload,
            Dictionary<string, string> extra) {
        if (CoinStore.instance != null) {
                   	
                				CoinStore.instance.OnPurchaseComplete(pvi, payload,extra);
                       
        }

       


        Debug.Log ("onMarketPurchase");
      
    }

    /// <summary>
    /// The log messages in these handlers differ by a trailing number, which is what tells apart
    /// the event that fired.
    /// </summary>
    public void onMarketRefund (PurchasableVirtualItem pvi)
    {
        Debug.Log ("onMarketPurchase1");
    }

    public void onItemPurchased (PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log ("onMarketPurchas2");
    }

    public void onGoodEquipped (EquippableVG good)
    {

    }

    public void onGoodUnequipped (EquippableVG good)
    {

    }

    public void onGoodUpgrade (VirtualGood good, UpgradeVG currentUpgrade)
    {

    }

    public void onBillingSupported ()
    {

    }

    public void onBillingNotSupported ()
    {

    }

    public void onMarketPurchaseStarted (PurchasableVirtualItem pvi)
    {
        Debug.Log ("onMarketPurchase3");
    }

    public void onItemPurchaseStarted (PurchasableVirtualItem pvi)
    {
        Debug.Log ("onMarketPurchase4");
    }

    public void onMarketPurchaseCancelled (PurchasableVirtualItem pvi)
    {
        Debug.Log ("onMarketPurchase5");
    }

    public void onMarketPurchaseDeferred(PurchasableVirtualItem pvi, string payload)
	{

        Debug.Log ("onMarketPurchase6");

    }

    public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, 
                                          int balance, int amountAdded)
    {

    }

    public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded)
    {

    }

    public void onRestoreTransactionsStarted()
	{
        Debug.Log ("onMarketPurchase7");
    }

    /// <summary>
    /// success is not read, so the same message is logged whether the restore succeeded or failed.
    /// </summary>
    public void onRestoreTransactionsFinished (bool success)
    {
        Debug.Log ("onMarketPurchase8");
    }

    public void onVerificationStarted(PurchasableVirtualItem pvi) {
		
	}

    public void onSoomlaStoreInitialized ()
    {

    }

    public void onIabServiceStarted ()
    {

    }

    public void onIabServiceStopped ()
    {

    }
}
