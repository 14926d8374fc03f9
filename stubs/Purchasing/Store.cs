// Stand-in for the Unity IAP store (UnityEngine.Purchasing, .Extension). It answers unpaid: every purchase the game
// starts ends in OnPurchaseFailed; only a test calling UnityPurchasing.CompletePurchaseForTest makes one go through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, PaymentDeclined, UserCancelled }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IMicrosoftExtensions
    {
        void RestoreTransactions();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();

        public AppStore appStore => AppStore.NotSpecified;

        public override string ToString() => "StandardPurchasingModule (stand-in store: " + appStore + ")";
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        /// <summary>
        /// storeIDs is ignored here, so the store-specific id always equals id; Unity IAP takes the
        /// id registered for the current store.
        /// </summary>
        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, id, type));
        }
    }

    public static class UnityPurchasing
    {
        private static IStoreListener listener;
        private static Controller controller;

        /// <summary>
        /// Initialization ends at once in this stub, calling OnInitialized before returning; in
        /// Unity IAP the listener is called later, once the store answers.
        /// </summary>
        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            controller = new Controller(builder.products.Select(d => new Product(d)).ToList());
            listener.OnInitialized(controller, controller);
        }

        // Test-only: makes the store approve one purchase of productId and hands it to the listener's ProcessPurchase.
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId, string transactionID, string receipt)
        {
            Product p = controller.products.WithID(productId);
            p.transactionID = transactionID;
            p.receipt = receipt;
            return listener.ProcessPurchase(new PurchaseEventArgs(p));
        }

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IMicrosoftExtensions
        {
            public ProductCollection products { get; }

            public Controller(List<Product> list) { products = new ProductCollection(list); }

            public void InitiatePurchase(Product product, string payload)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() => this is T ext ? ext : default;

            // No purchase is ever deferred here, so the listener is never called.
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            /// <summary>
            /// Reports success at once and restores nothing; Unity IAP on Apple stores first hands
            /// earlier purchases back through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);

            public void RestoreTransactions() { }
        }
    }
}
