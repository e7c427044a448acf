// Stand-in for Unity IAP (a billing service, not rebuilt). Initialize hands the listener a store
// controller at once. A purchase answers unpaid, through OnPurchaseFailed, unless a test's own
// call has set `paying`; then ProcessPurchase gets the product.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ProductDefinition
	{
		public readonly string id;

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class Product
	{
		public readonly ProductDefinition definition;

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is dropped in this stub, unlike Unity IAP, which keeps it on the
		/// product definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product(new ProductDefinition(id)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Whether the store pays; only a test sets it.
		/// </summary>
		internal static bool paying;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new StoreController(listener, builder.products), new Extensions());
		}

		private class Extensions : IExtensionProvider
		{
		}

		private class StoreController : IStoreController
		{
			private readonly IStoreListener listener;
			private readonly List<Product> products;

			public StoreController(IStoreListener listener, List<Product> products)
			{
				this.listener = listener;
				this.products = products;
			}

			/// <summary>
			/// The value ProcessPurchase returns is ignored here, so Pending holds nothing back,
			/// unlike Unity IAP, which keeps a pending purchase until it is confirmed.
			/// </summary>
			public void InitiatePurchase(string productId)
			{
				Product product = products.FirstOrDefault(p => p.definition.id == productId);
				if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				else if (!paying) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
