// Stand-in for Unity IAP's set-up (UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule,
// the Google Play configuration). There is no store here: Initialize answers at once with the
// products that the builder was given, none of them paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Subscription
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey (string key);
	}

	public class StandardPurchasingModule : IGooglePlayConfiguration
	{
		StandardPurchasingModule ()
		{
		}

		public static StandardPurchasingModule Instance ()
		{
			return new StandardPurchasingModule ();
		}

		// No store here to hand the key to.
		public void SetPublicKey (string key)
		{
		}
	}

	public class ConfigurationBuilder
	{
		readonly StandardPurchasingModule module;
		internal readonly List<Product> products = new List<Product> ();

		ConfigurationBuilder (StandardPurchasingModule module)
		{
			this.module = module;
		}

		public static ConfigurationBuilder Instance (StandardPurchasingModule module)
		{
			return new ConfigurationBuilder (module);
		}

		public T Configure<T> ()
		{
			return (T)(object)module;
		}

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			products.Add (new Product (id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0) {
				listener.OnInitializeFailed (InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StoreController controller = new StoreController (listener, new ProductCollection (builder.products.ToArray ()));
			listener.OnInitialized (controller, controller);
		}
	}
}
