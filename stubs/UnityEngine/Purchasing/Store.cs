// Stand-in for Unity IAP's store side (listener, controller, products). The store answers unpaid:
// no product has a receipt, and every purchase fails.
using System;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ProductUnavailable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IStoreListener
	{
		void OnInitializeFailed (InitializationFailureReason error);
		void OnPurchaseFailed (Product item, PurchaseFailureReason r);
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (string productId);
	}

	public interface IExtensionProvider
	{
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
	}

	// A product's price and texts come from the store; with none here they stay empty.
	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; } = "";
		public string localizedTitle { get; private set; } = "";
		public string localizedDescription { get; private set; } = "";
		public string isoCurrencyCode { get; private set; } = "";
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal readonly string id;
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string transactionID { get; private set; }
		public string receipt { get; private set; }

		internal Product (string id)
		{
			this.id = id;
			metadata = new ProductMetadata ();
			// Every product is marked available to purchase here even though every purchase fails,
			// whereas in Unity IAP this flag comes from the store's answer.
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection (Product[] all)
		{
			this.all = all;
		}

		public Product WithID (string id)
		{
			return Array.Find (all, product => product.id == id);
		}
	}

	class StoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StoreController (IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase (string productId)
		{
			Product product = products.WithID (productId);
			Debug.Log ("Purchasing: no store to buy " + productId + " from");
			listener.OnPurchaseFailed (product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable);
		}
	}
}
