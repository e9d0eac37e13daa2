// Stand-in for the billing plug-in: there is no store; every product is unpaid unless a test's own
// call marks it owned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppPurchaseManager : MonoBehaviour
{
    private Action<UM_BillingConnectionResult> connectFinished;
    private Action<UM_PurchaseResult> purchaseFinished;
    private readonly HashSet<string> ownedProducts = new HashSet<string>();

    public static UM_InAppPurchaseManager instance
    {
        get { return UM_PlugInObject.Get<UM_InAppPurchaseManager>(); }
    }

    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction
    {
        add { instance.connectFinished += value; }
        remove { instance.connectFinished -= value; }
    }

    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction
    {
        add { instance.purchaseFinished += value; }
        remove { instance.purchaseFinished -= value; }
    }

    public bool IsInited { get; private set; }

    public void Init()
    {
        UM_PlugInObject.AnswerLater(() =>
        {
            IsInited = true;
            Debug.Log("Billing: connected");
            connectFinished?.Invoke(new UM_BillingConnectionResult(true));
        });
    }

    public bool IsProductPurchased(string productId)
    {
        return ownedProducts.Contains(productId);
    }

    public void Purchase(string productId)
    {
        UM_PlugInObject.AnswerLater(() =>
        {
            bool paid = ownedProducts.Contains(productId);
            Debug.Log("Billing: purchase of " + productId + (paid ? " paid" : " unpaid"));
            purchaseFinished?.Invoke(new UM_PurchaseResult(paid));
        });
    }

    /// <summary>
    /// For tests only: the store answers as if this account owned the product.
    /// </summary>
    public void MarkOwnedForTest(string productId)
    {
        ownedProducts.Add(productId);
    }
}

public class UM_BillingConnectionResult
{
    public readonly bool isSuccess;

    public UM_BillingConnectionResult(bool success)
    {
        isSuccess = success;
    }
}

public class UM_PurchaseResult
{
    public readonly bool isSuccess;

    public UM_PurchaseResult(bool success)
    {
        isSuccess = success;
    }
}
