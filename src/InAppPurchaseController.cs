using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Initializes purchasing with the store's product ids, buys products by store index and grants
/// what a completed purchase holds.
/// </summary>
public class InAppPurchaseController : MonoBehaviour, IStoreListener
{
    public static InAppPurchaseController instance;

    // Product ids in the store's index order: InAppPackages 0-6, then 7 the advantage pack.
    public string[] productIds = new string[0];

    public List<Product> productList = new List<Product>();
    public bool isInitialized;

    IStoreController storeController;

    void Awake()
    {
        // AdManager is kept across scenes; a second copy (destroyed by AdSingleton) leaves the
        // first one in place.
        if (instance)
        {
            return;
        }
        instance = this;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < productIds.Length; i++)
        {
            // No ads is bought once; every other product can be bought again.
            builder.AddProduct(productIds[i], i == (int)InAppPackages.NoAds ? ProductType.NonConsumable : ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        productList = new List<Product>(controller.products.all);
        isInitialized = true;
        SetStoreValues();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing could not be initialized: " + error);
    }

    /// <summary>
    /// Fills the store panel's prices once purchasing has initialized.
    /// </summary>
    public void SetStoreValues()
    {
        GameObject storePanel = GameObject.Find("StorePanel");
        if (isInitialized && storePanel != null)
        {
            storePanel.GetComponent<StorePanelinitializer>().SetStorePanelValues();
        }
    }

    public void BuyInAppProduct(int index)
    {
        if (!isInitialized || index < 0 || index >= productList.Count)
        {
            Debug.Log("Product " + index + " cannot be bought now");
            return;
        }
        storeController.InitiatePurchase(productList[index]);
    }

    /// <summary>
    /// Grants what the product's name states. The bundles and the advantage pack state no
    /// contents, so they grant nothing here.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        int index = productList.IndexOf(e.purchasedProduct);
        switch (index)
        {
            case (int)InAppPackages.NoAds:
                PlayerPrefs.SetInt(ConstantPlayerPrefKeys.KEY_NO_ADS, 1);
                break;
            case (int)InAppPackages.HintPackage1:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 10);
                break;
            case (int)InAppPackages.HintPackage2:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 35);
                break;
            case (int)InAppPackages.HintPackage3:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 100);
                break;
            default:
                Debug.Log("No contents known for product " + e.purchasedProduct.definition.id);
                break;
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
