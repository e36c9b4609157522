// Stand-ins for the outside services the game calls: analytics (logs the event), the ad service
// (always ready, reports a finished view), the app store (answers unpaid unless a test sets Pays),
// and the Networking namespace the ad code imports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("Analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest { }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback; }
    public static class Advertisement
    {
        /// <summary>How many ads the stand-in has shown.</summary>
        public static int Shown;
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show() { Shown++; Debug.Log("Ad: interstitial shown"); }
        public static void Show(string placementId, ShowOptions options)
        {
            Shown++;
            Debug.Log("Ad: " + placementId + " shown to the end");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }

    public class ProductDefinition { public string id { get; internal set; } public string storeSpecificId { get; internal set; } }
    public class ProductMetadata { public string localizedPriceString { get; internal set; } }
    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }
    public class ProductCollection
    {
        internal readonly List<Product> tutti = new List<Product>();
        public Product WithID(string id) => tutti.FirstOrDefault(p => p.definition.id == id);
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class StandardPurchasingModule : IPurchasingModule { public static StandardPurchasingModule Instance() => new StandardPurchasingModule(); }
    public class ConfigurationBuilder
    {
        internal readonly List<(string, ProductType)> prodotti = new List<(string, ProductType)>();
        /// <summary>
        /// The store modules passed in are ignored, where Unity uses them to choose the stores.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { prodotti.Add((id, type)); return this; }
    }

    /// <summary>The store stand-in: its own price list, and a purchase that is declined unless Pays is set.</summary>
    public static class UnityPurchasing
    {
        /// <summary>The store's prices by product id, filled by the host or a test.</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        /// <summary>Only a test sets it: then a purchase is paid.</summary>
        public static bool Pays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Negozio negozio = new Negozio(listener);
            foreach ((string id, ProductType _) in builder.prodotti)
                negozio.products.tutti.Add(new Product
                {
                    definition = new ProductDefinition { id = id, storeSpecificId = id },
                    metadata = new ProductMetadata { localizedPriceString = Prices.TryGetValue(id, out string p) ? p : "" },
                    availableToPurchase = Prices.ContainsKey(id)
                });
            // The listener gets OnInitialized before Initialize returns, while Unity calls it
            // later, once the store has answered.
            listener.OnInitialized(negozio, negozio);
        }

        class Negozio : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Negozio(IStoreListener listener) { this.listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();
            public void InitiatePurchase(Product product)
            {
                // Every purchase settles before InitiatePurchase returns, and ProcessPurchase's
                // result is ignored; in Unity the answer comes later from the store.
                if (Pays) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Reports success at once and replays no purchase through ProcessPurchase, which
            /// Unity's Apple restore does for earlier purchases.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}
