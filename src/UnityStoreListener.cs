/*
 * Awake registers each scenery's product id, skipping null or empty ones, plus three bundle ids,
 * all as non-consumables, and starts Unity IAP. OnInitialized keeps the controller and extensions
 * in static fields shared by every instance. PurchaseProductById and the restore read those
 * fields, so they may only run after OnInitialized.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Runs the app store: lists the sceneries' and bundles' products, buys and restores, and passes
/// the results to the scenery shop and the settings menu.
/// </summary>
public class UnityStoreListener : MonoBehaviour, IStoreListener
{
	public static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider;

	// The scenery shop, which gets the purchase results.
	public ExampleShopController exampleShopController;
	public MenuControllerSettingsMenu menuControllerSettingsMenu;

	void Awake () {
		// Awake reads SceneriesController.instance, which has to be set before this component
		// wakes.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		foreach (Scenery s in SceneriesController.instance.sceneries) {
			if (!string.IsNullOrEmpty (s.purchaseProductId)) {
				builder.AddProduct (s.purchaseProductId, ProductType.NonConsumable);
			}
		}
		builder.AddProduct ("allthesoccerfieldsceneries", ProductType.NonConsumable);
		builder.AddProduct ("allsceneriesnoforcedads", ProductType.NonConsumable);
		builder.AddProduct ("noforcedads", ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log ("UnityStoreListener.OnInitializeFailed: " + error);
	}

	public void PurchaseProductById (string productId) {
		m_StoreController.InitiatePurchase (productId);
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		exampleShopController.purchaseSuccessfulEvent (args.purchasedProduct);
		// Complete tells the store the purchase is finished, so it is not delivered again at the
		// next start.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		// The reason goes out both as its enum name and as its number.
		exampleShopController.purchaseFailedEvent (failureReason.ToString (), (int)failureReason);
	}

	public void TriggeriOSAppleTVMacAppStoreRestorePurchases () {
		m_StoreExtensionProvider.GetExtension<IAppleExtensions> ().RestoreTransactions ((bool result) => {
			// Only a failed restore is reported here; restored purchases arrive through
			// ProcessPurchase.
			if (!result) {
				menuControllerSettingsMenu.restoreTransactionsFailedEvent ("restore failed");
			}
		});
	}
}
