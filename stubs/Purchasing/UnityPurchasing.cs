// Billing stand-in for the in-app purchasing service: a store that holds the builder's products and answers purchases unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		// Only tests set this, by their own call: while it is true a purchase is paid (ProcessPurchase),
		// otherwise it answers unpaid (OnPurchaseFailed).
		public static bool TestPays;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
				products.Add(new Product(definition));
			Store store = new Store(listener, new ProductCollection(products));
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				if (TestPays)
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				else
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
			}

			public T GetExtension<T>() where T : class
			{
				return this as T;
			}

			// Nothing was ever paid for in this store, so there is nothing to restore.
			public void RestoreTransactions(System.Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}
