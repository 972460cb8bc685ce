// Stand-in for Unity IAP (UnityEngine.Purchasing; plain billing stand-in that answers unpaid): Initialize lists the
// products with their ids and an empty price; every purchase fails (PaymentDeclined) and every restore answers false.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public static class UnityPurchasing {
		internal static bool answerPaid;

		// The store answers at once
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder) {
			Product[] all = new Product[builder.products.Count];
			for (int i = 0; i < all.Length; i++) all[i] = new Product (builder.products[i]);
			// OnInitializeFailed is never called here, unlike Unity IAP, which calls it when the
			// store cannot start.
			listener.OnInitialized (new StoreController (listener, new ProductCollection (all)), new ExtensionProvider ());
		}

		// Tests only: after AnswerPaidForTests(true) purchases succeed (ProcessPurchase). Nothing else may call it.
		public static void AnswerPaidForTests (bool paid) {
			answerPaid = paid;
		}
	}

	public interface IStoreListener {
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase (string productId);
	}

	class StoreController : IStoreController {
		IStoreListener listener;
		public ProductCollection products { get; private set; }

		public StoreController (IStoreListener listener, ProductCollection products) {
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase (string productId) {
			Product product = products.WithID (productId);
			if (UnityPurchasing.answerPaid) listener.ProcessPurchase (new PurchaseEventArgs (product));
			else listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
		}
	}

	public interface IStoreExtension {
	}

	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions (Action<bool> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T> () where T : IStoreExtension;
	}

	class ExtensionProvider : IExtensionProvider, IAppleExtensions {
		public T GetExtension<T> () where T : IStoreExtension {
			return (T)(object)this;
		}

		// Nothing was bought: the restore fails
		public void RestoreTransactions (Action<bool> callback) {
			callback (false);
		}
	}

	public interface IPurchasingModule {
	}

	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance () {
			return new StandardPurchasingModule ();
		}
	}

	public class ConfigurationBuilder {
		internal List<ProductDefinition> products = new List<ProductDefinition> ();

		/// <summary>
		/// The modules are ignored here; Unity IAP builds its store from them.
		/// </summary>
		public static ConfigurationBuilder Instance (IPurchasingModule first, params IPurchasingModule[] rest) {
			return new ConfigurationBuilder ();
		}

		/// <summary>
		/// The product type is dropped here, unlike Unity IAP, which keeps it in the product
		/// definition.
		/// </summary>
		public ConfigurationBuilder AddProduct (string id, ProductType type) {
			products.Add (new ProductDefinition (id));
			return this;
		}
	}

	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition {
		public string id { get; private set; }

		public ProductDefinition (string id) {
			this.id = id;
		}
	}

	public class ProductMetadata {
		public string localizedPriceString = "";
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always false here, unlike Unity IAP, where an owned product carries its receipt.
		/// </summary>
		public bool hasReceipt { get { return false; } }

		internal Product (ProductDefinition definition) {
			this.definition = definition;
			metadata = new ProductMetadata ();
		}
	}

	public class ProductCollection {
		public Product[] all { get; private set; }

		internal ProductCollection (Product[] all) {
			this.all = all;
		}

		// null when there is no such product
		public Product WithID (string id) {
			return Array.Find (all, p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs (Product product) {
			purchasedProduct = product;
		}
	}
}
