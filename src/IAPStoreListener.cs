/*
 * Wraps Unity IAP as a singleton created on first use. Creating it registers gem, coin, star,
 * offer, remove-ads and character products for the Apple and Google stores and starts
 * initialization, but only when online; LazyInit retries later. When the store reports back, it
 * caches the controller, extension provider and localized prices and broadcasts IAPInitialized.
 * Purchases are announced through Messenger events, except during an Apple restore, when they are
 * collected into a list handed to the restore callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// https://docs.unity3d.com/Manual/UnityIAPDefiningProducts.html
/// </summary>
public class IAPStoreListener : IStoreListener
{
    /// <summary>
    /// Store-side product names, each registered under both store names; they match the values in
    /// ProductID.
    /// </summary>
    private static readonly string kProductNameGemPackage1 = "gempackage1"; // Package 1
    private static readonly string kProductNameGemPackage2 = "gempackage2"; // Package 2
    private static readonly string kProductNameGemPackage3 = "gempackage3"; // Package 3
    private static readonly string kProductNameGemPackage4 = "gempackage4"; // Package 4
    private static readonly string kProductNameGemPackage5 = "gempackage5"; // Package 5
    private static readonly string kProductNameGemPackage6 = "gempackage6"; // Package 6
    private static readonly string kProductNameGemPackage7 = "gempackage7"; // Package 7
    /// <summary>
    /// Offers are registered as combo1 to combo10.
    /// </summary>
    private static readonly int OfferCount = 10;
    private static readonly string kProductNameOfferFormat = "combo{0}"; // offers
    private static readonly string kProductNameCoinPackage1 = "coinpackage1"; // CoinPackage 1
    private static readonly string kProductNameStarPackage1 = "starpackage1"; // StarPackage 1
    private static readonly string kProductNameRemoveAds = "removeads"; // Remove Ads
    private static readonly string kProductNameBuck = "characterbuck"; // Buck
    private static readonly string kProductNameTony = "charactertony"; // Tony

    /// <summary>
    /// True once initialization has been started, not once it succeeded; IsInitialized tracks
    /// success through the cached controller.
    /// </summary>
    private static bool _isInitialized;
    private IStoreController _storeController;
    private IExtensionProvider _extensionProvider;
    private Dictionary<string, string> _priceStrings;
    /// <summary>
    /// While true, ProcessPurchase records product IDs instead of broadcasting them.
    /// </summary>
    private bool _isRestoring;
    private List<string> _restoreProductIDs = new List<string>();

    private static IAPStoreListener _instance;
    public static IAPStoreListener Instance
    {
        get
        {
            // The first access creates the instance and tries to start purchasing.
            if (_instance == null)
                CreateIAPStoreListenerInstance();

            return _instance;
        }
    }

    public static void Init()
    {
        if (_instance == null)
            CreateIAPStoreListenerInstance();
    }

    static void CreateIAPStoreListenerInstance()
    {
        _instance = new IAPStoreListener();
        _isInitialized = InitializePurchasing();
    }

    public static void LazyInit()
    {
        // Retries only after an instance exists and an earlier attempt was skipped.
        if (!_isInitialized && _instance != null)
            _isInitialized = InitializePurchasing();
    }

    static bool InitializePurchasing()
    {
        // When offline nothing is registered and false is returned, so LazyInit can try again.
        if (!Helper.IsOnline())
            return false;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(ProductID.GemPackage1, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage1));
        builder.AddProduct(ProductID.GemPackage2, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage2));
        builder.AddProduct(ProductID.GemPackage3, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage3));
        builder.AddProduct(ProductID.GemPackage4, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage4));
        builder.AddProduct(ProductID.GemPackage5, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage5));
        builder.AddProduct(ProductID.GemPackage6, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage6));
        builder.AddProduct(ProductID.GemPackage7, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage7));

        builder.AddProduct(ProductID.CoinPackage1, ProductType.Consumable, GetStoreIDs(kProductNameCoinPackage1));
        builder.AddProduct(ProductID.StarPackage1, ProductType.Consumable, GetStoreIDs(kProductNameStarPackage1));

        builder.AddProduct(ProductID.RemoveAds, ProductType.NonConsumable, GetStoreIDs(kProductNameRemoveAds));
        builder.AddProduct(ProductID.CharacterBuck, ProductType.NonConsumable, GetStoreIDs(kProductNameBuck));
        builder.AddProduct(ProductID.CharacterTony, ProductType.NonConsumable, GetStoreIDs(kProductNameTony));

        // i runs from 1 to 10, e.g. i = 3 adds product ID combo3 with store name combo3.
        for (int i = 1; i <= OfferCount; i++)
            builder.AddProduct(string.Format(ProductID.OfferFormat, i), ProductType.Consumable, GetStoreIDs(string.Format(kProductNameOfferFormat, i)));

        // Initialization is asynchronous and reports back to _instance through OnInitialized or
        // OnInitializeFailed, which is why the instance is assigned before this runs.
        UnityPurchasing.Initialize(_instance, builder);
        return true;
    }

    static IDs GetStoreIDs(string productName)
    {
        IDs ids = new IDs();
        // The same name is used on both stores.
        ids.Add(productName, AppleAppStore.Name);
        ids.Add(productName, GooglePlay.Name);

        return ids;
    }

    bool IsInitialized()
    {
        // Both are set only in OnInitialized, so this stays false until the store reports success.
        return _storeController != null && _extensionProvider != null;
    }

    public Product GetProduct(string productID)
    {
        // Returns null before initialization.
        return _storeController != null && _storeController.products != null ? _storeController.products.WithID(productID) : null;
    }

    public string GetPriceString(string productID)
    {
        // Null before initialization or for an ID the store did not return.
        return _priceStrings != null && _priceStrings.ContainsKey(productID) ? _priceStrings[productID] : null;
    }

    public void BuyProduct(string productID)
    {
        if (IsInitialized())
        {
            Product product = _storeController.products.WithID(productID);
            // An unknown or unavailable product is ignored without notice; the outcome of a
            // started purchase arrives later through ProcessPurchase or OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                _storeController.InitiatePurchase(product);
            }
        }
    }

    public void RestorePurchases(Action<List<string>, bool> callback)
    {
        if (IsInitialized())
        {
            // Restore runs only on Apple platforms; elsewhere, and before initialization, the
            // callback gets null and false at once.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // Products that ProcessPurchase receives while _isRestoring is true are appended
                // to this cleared list.
                _restoreProductIDs.Clear();
                _isRestoring = true;

                var apple = _extensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    _isRestoring = false;
                    // The callback gets the shared field itself, which the next restore clears.
                    callback(_restoreProductIDs, result);
                });
            }
            else
            {
                callback(null, false);
            }
        }
        else
        {
            callback(null, false);
        }
    }

    #region IStoreListener

    void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extension)
    {
        _storeController = controller;
        _extensionProvider = extension;

        if (controller != null && controller.products != null)
        {
            Product[] products = controller.products.all;
            int count = products.Length;
            // Keyed by product ID; Dictionary.Add throws if an ID repeats.
            _priceStrings = new Dictionary<string, string>(count);
            for (int i = 0; i < count; i++)
            {
                Product p = products[i];
                _priceStrings.Add(p.GetID(), p.metadata.localizedPriceString);
            }
        }

        // Broadcast even when the controller or its products are null.
        Messenger.Broadcast(EventID.IAPInitialized);
    }

    /// <summary>
    /// Nothing is done here; the controller stays null, so IsInitialized keeps returning false and
    /// purchases and restores are refused.
    /// </summary>
    void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
    {
    }

    PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;

        // During a restore the ID is only collected; otherwise listeners receive it through
        // IAPPurchased.
        if (_isRestoring)
        {
            _restoreProductIDs.Add(product.GetID());
        }
        else
        {
            Messenger.Broadcast<string>(EventID.IAPPurchased, product.GetID());
        }
        // Complete tells Unity IAP the purchase is finished so it is not delivered again, whether
        // or not a listener grants anything.
        return PurchaseProcessingResult.Complete;
    }

    void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only the product ID is broadcast; the failure reason is not passed on.
        Messenger.Broadcast<string>(EventID.IAPPurchaseFailed, product.GetID());
    }

    #endregion

    /// <summary>
    /// Lists each product's title, description and price, one per line; an empty string when there
    /// are no products, null before initialization.
    /// </summary>
    public override string ToString()
    {

        var controller = _storeController;
        if (controller != null && controller.products != null)
        {
            var products = controller.products.all;
            var count = products.Length;
            if (count == 0)
                return string.Empty;
            else if (count == 1)
                return products[0].ToString2();
            else
            {
                var info = new StringBuilder(products[0].ToString2());
                for (var i = 1; i < count; i++)
                {
                    info.AppendLine();
                    info.Append(products[i].ToString2());
                }
                return info.ToString();
            }
        }
        return null;
    }
}
