/*
 * Registers the single non-consumable product with Unity IAP on construction and reacts to the
 * store's callbacks. After a successful initialization, it checks whether the product already has
 * a receipt and, if so, tells the main menu controller to apply the ads-free purchase. Failures
 * are only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    private SaveController saveController;

    private string productID = "com.telvilin.ironbat2.adsfree";

    public IAPController()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(productID, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Called by Unity IAP once setup succeeds; it depends on GameController.current and its main
    /// menu reference being available at that time.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        saveController = GameController.current.GetSaveController();
        this.controller = controller;
        this.extensions = extensions;

        Debug.Log("SUCCESSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSS");

        if (controller.products.WithID(productID).hasReceipt)
        {
            GameController.current.GetMainMenuController().BuyAdsFree();
            Debug.Log("AM MAI CUMPARAT");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("FAILEDDDDDDDDDDDDDD    " + error.ToString());
    }

    /// <summary>
    /// Returns Complete with no further work, so the store treats each purchase it reports as
    /// finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("FAILED    " + p.ToString());
    }
}
