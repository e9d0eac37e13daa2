/*
 * Connects to store billing through UM_InAppPurchaseManager and mirrors ownership of the
 * "ads_remove" product into AdManager. When billing connects, ads are turned off or back on
 * depending on whether the store reports the product as owned, so the local flag follows the
 * store. A successful purchase turns them off. Each callback unsubscribes itself when it runs, so
 * it fires only once per subscription.
 */
using UnityEngine;

namespace MILETEC
{
    public class InAppPurchaseManager : Singleton<InAppPurchaseManager>
    {
        private const string ADS_REMOVE = "ads_remove";

        private void Awake()
        {
            Singleton<InAppPurchaseManager>.InitializeInstance();
            // The handler is subscribed before Init is called, so it is already in place when the
            // connection result arrives.
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
            if (!UM_InAppPurchaseManager.instance.IsInited)
            {
                UM_InAppPurchaseManager.instance.Init();
            }
        }

        private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
        {
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;

            if (result.isSuccess)
            {
                Singleton<AdManager>.Instance.RegisterRemovedAdsPurchase();
            }
            else
            {

            }
        }

        private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
        {
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
            if (result.isSuccess)
            {
                // When the store reports the product as not owned, that overrides the local flag
                // and turns ads back on.
                if (!CheckAdsRemovedPurchase())
                {
                    Singleton<AdManager>.Instance.UnRegisterRemovedAdsPurchase();
                }
                if(CheckAdsRemovedPurchase())
                {
                    Singleton<AdManager>.Instance.RegisterRemovedAdsPurchase();
                }
            }
            else
            {

            }
        }

        private bool CheckAdsRemovedPurchase()
        {
            return UM_InAppPurchaseManager.instance.IsProductPurchased(ADS_REMOVE);
        }

        /// <summary>
        /// Purchases the product that removes the ads.
        /// </summary>
        public void PurchaseRemoveAds()
        {
            Singleton<SoundManager>.Instance.ClickSound.Play();
            if (!UM_InAppPurchaseManager.instance.IsInited)
            {
                UM_InAppPurchaseManager.instance.Init();
            }
            // The handler is added just before Purchase and removes itself when the flow ends,
            // whether the purchase succeeded or not.
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.instance.Purchase(ADS_REMOVE);
        }

        public void RestorePurchases()
        {
            // This only restores ownership and never turns ads back on.
            if (CheckAdsRemovedPurchase())
            {
                Singleton<AdManager>.Instance.RegisterRemovedAdsPurchase();
            }
        }
    }
}
