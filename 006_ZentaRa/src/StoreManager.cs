using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;

/// <summary>
/// Lesson purchases: the price from the app store, a paid purchase registered with the server by
/// its receipt, a free one registered as it is. A receipt the server has not taken yet stays
/// pending and goes again before the next server job.
/// </summary>
public class StoreManager
{
    private static StoreManager manager;
    public static StoreManager Manager { get { return manager ?? (manager = new StoreManager()); } }

    private readonly List<KeyValuePair<string, string>> pendingPurchases = new List<KeyValuePair<string, string>>();

    private static Store store { get { return Application.platform == RuntimePlatform.IPhonePlayer ? Store.ios : Store.android; } }

    private static User user { get { return ConnectionHelper<UserHelper>.Instance.User; } }

    /// <summary>
    /// "null" for a product the store doesn't sell, that is a free one.
    /// </summary>
    public string priceOfProduct(string productId)
    {
        return AppStore.PriceOf(productId) ?? "null";
    }

    public void BuyProductID(string productId, SuccessConnection onSuccess, ErrorConnection onError)
    {
        AppStore.Purchase(productId, receipt =>
        {
            KeyValuePair<string, string> purchase = new KeyValuePair<string, string>(productId, receipt);
            pendingPurchases.Add(purchase);
            ConnectionManagerServer.Manager.addConnectionNotCheckScene("purchase lesson",
                () => { user.purchaseLesson(store, productId, receipt); pendingPurchases.Remove(purchase); },
                onSuccess, onError);
        }, reason => onError(new Exception(reason)));
    }

    public void BuyFreeProductID(string productId, SuccessConnection onSuccess, ErrorConnection onError)
    {
        ConnectionManagerServer.Manager.addConnection("purchase free lesson", () => { user.purchaseLesson(store, productId); }, onSuccess, onError);
    }

    public void checkPendingPurchases()
    {
        foreach (KeyValuePair<string, string> purchase in pendingPurchases.ToArray())
        {
            ConnectionManagerServer.Manager.addConnectionNotCheckScene("pending purchase",
                () => { user.purchaseLesson(store, purchase.Key, purchase.Value); pendingPurchases.Remove(purchase); },
                delegate { }, delegate { });
        }
    }
}
