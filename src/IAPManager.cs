/*
 * Wraps Unity IAP for three consumable gold packs. Initialize builds the shared instance, whose
 * constructor registers the products and starts store initialisation. The store later calls
 * OnInitialized, which keeps the controller that Purchase needs. Purchase stores one success
 * callback and starts the purchase. ProcessPurchase passes the bought product id to that callback
 * and reports every purchase as complete. Initialisation and purchase failures are not acted on.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener {

    public const string GoldPack1 = "com.telnotix.zbr.iap1goldpack1";
    public const string GoldPack2 = "com.telnotix.zbr.iap2goldpack2";
    public const string GoldPack3 = "com.telnotix.zbr.iap3goldpack3";

    private IStoreController controller;
    private IExtensionProvider extensions;

    private System.Action<string> onPurchaseSuccess;

    public IAPManager() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(GoldPack1, ProductType.Consumable);
        builder.AddProduct(GoldPack2, ProductType.Consumable);
        builder.AddProduct(GoldPack3, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private static IAPManager instance;

    public static void Initialize() {
        instance = new IAPManager();
    }

    public static IAPManager Instance {
        get {
            return instance;
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        if(validPurchase) {
            if(onPurchaseSuccess != null) onPurchaseSuccess(e.purchasedProduct.definition.id);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
    }

    /// <summary>
    /// Call this only after OnInitialized, because controller is null until then. Each call
    /// replaces the previous callback, and passing none clears it.
    /// </summary>
    public void Purchase(string productId, System.Action<string> onPurchaseSuccess = null) {
        this.onPurchaseSuccess = onPurchaseSuccess;
        controller.InitiatePurchase(productId);
    }
}
