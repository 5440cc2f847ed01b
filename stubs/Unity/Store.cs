// Stand-in for the phone's app store billing (Google Play, App Store), not their code: it sells
// nothing. A purchase answers unpaid unless a test's own call has paid for that product.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class AppStore
    {
        static readonly Dictionary<string, string> paid = new Dictionary<string, string>();

        // Only a test calls this: the next purchase of the product is paid, with this receipt.
        public static void Pay(string productId, string receipt) { paid[productId] = receipt; }

        // A product the store sells has a price; an empty id is no store product.
        public static string PriceOf(string productId) { return string.IsNullOrEmpty(productId) ? null : "0.99 USD"; }

        public static void Purchase(string productId, Action<string> onPaid, Action<string> onFailed)
        {
            string receipt;
            if (paid.TryGetValue(productId, out receipt) && paid.Remove(productId)) onPaid(receipt);
            else onFailed("Purchase not paid: " + productId);
        }
    }
}
