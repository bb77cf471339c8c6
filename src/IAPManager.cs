/*
 * Sets up the store with a single non-consumable product. Owning it sets Admob.Instance.IsNoAds
 * and disables the menu's ad button. The controller and extension provider are static, so a later
 * instance skips initialization. OnInitialized restores a past purchase from its receipt, and
 * ProcessPurchase handles a new one.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : ManualSingleton<IAPManager>, IStoreListener {
    /// <summary>
    /// Static, so the initialized store outlives this object; both stay null until OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private const string RemoveAds = "removead";
    private void Start() {
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public bool IsInitialized() {
        if (m_StoreController != null) {
            return m_StoreExtensionProvider != null;
        }
        return false;
    }

    private void InitializePurchasing() {
        if (!IsInitialized()) {
            ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            configurationBuilder.AddProduct(RemoveAds, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, configurationBuilder);
        }
    }

    public void BuyRemoveAds() {
        BuyProductID(RemoveAds);
    }

    /// <summary>
    /// Reads m_StoreController directly, so it must only be called after OnInitialized.
    /// </summary>
    public bool IsBoughtRemoveAds() {
        Product product = m_StoreController.products.WithID(RemoveAds);
        if (product != null) {
            return product.hasReceipt;
        }
        return false;
    }

    private void BuyProductID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.Log($"Purchasing product asychronously: '{product.definition.id}'");
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // A receipt on the non-consumable restores the purchase at launch. FindObjectOfType needs
        // a MenuControl in the loaded scene.
        if (IsBoughtRemoveAds()) {
            Admob.Instance.IsNoAds = true;
            Object.FindObjectOfType<MenuControl>().DisableButtonAds();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        string id = args.purchasedProduct.definition.id;
        if (id == RemoveAds) {
            Admob.Instance.IsNoAds = true;
            Object.FindObjectOfType<MenuControl>().DisableButtonAds();
        }
        // Every product is completed at once, so the store does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log($"OnPurchaseFailed: FAIL. Product: '{product.definition.storeSpecificId}', PurchaseFailureReason: {failureReason}");
    }
}
