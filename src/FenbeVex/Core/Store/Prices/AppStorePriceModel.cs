/*
 * Fetches real-money prices for purchase items from a store provider, asynchronously.
 * RequestPrices marks the model busy and not ready, collects the product ids of real-money items,
 * subscribes two handlers to the provider's result and error events, and then asks for the
 * products. The success handler fills the inherited price and currency maps, keyed by item. The
 * error handler records the message instead. Both handlers clear the in-progress flag.
 */
using System.Collections.Generic;
using FenbeVex.Store;
using FenbeVex.Utilities;
using Plugins.StoreCommon;
using UnityEngine;
using System.Text;

namespace FenbeVex.Core.Store.Prices
{
		public class AppStorePriceModel : PriceModel
		{
				public AppStorePriceModel () : base()
				{
				}

				public override void RequestPrices () 
				{
						if (InProgress) {
								return;
						}
			
						inProgress = true;
						ready = false;
				
						// Only real-money items with a non-empty product id are queried;
						// hard-currency items are priced from their own data by the base GetPrice.
						List<PurchaseItem> pendingRequestList = items.FindAll(x => x.currencyType == CurrencyType.RealMoney && !string.IsNullOrEmpty(x.GetProductId())).ToList();
			
						List<PurchaseItem> prods_without_id = pendingRequestList.FindAll(delegate(PurchaseItem x) {
								return string.IsNullOrEmpty(x.GetProductId());
						});
			
						if (prods_without_id.Count > 0) {
								var b = new StringBuilder ();
								b.AppendLine ("products without productId:");
								foreach (PurchaseItem p in prods_without_id) {
										b.AppendLine (p.itemName + " " + p.description);
								}
								b.AppendLine ("not set");
								loggger.LogWarning ("AppStorePriceModel", b.ToString());
						}
			
			

						var ids = pendingRequestList.Select (x => x.GetProductId()).ToList();
						storeProvider.OnGetProductsResult += ProductListReceivedHandler;
						storeProvider.OnGetProductsError += ProductListRequestFailedEventHandler;
			
						storeProvider.GetProducts (ids);
				}

				private void ProductListReceivedHandler (IList<StoreProduct> storeKitProducts)
				{
						// any transactions which are left and not finished - try to finish them 
						// so we do not start next purchase interaction with some leftovers waiting in queue
				
						storeProvider.TriggerUnfinishedTransactions ();

						ready = true;
						lastError = null;

						foreach (PurchaseItem item in items) {
								// Items the store did not return get no map entry, so GetPrice
								// throws "Price not found" for them while GetCurrency falls back
								// to USD.
								StoreProduct product = storeKitProducts.Find (z => z.productId == item.GetProductId());
								if (product == null) {
										continue;
								}

								purchaseItemToCurrency [item] = product.currency;

								purchaseItemToPrice [item] = product.price;
						}
						inProgress = false;
				}

				private void ProductListRequestFailedEventHandler (string message)
				{
						// After a failure, real-money GetPrice and GetCurrency throw "not yet
						// ready" until a later request succeeds; the message stays readable
						// through GetErrorMessage.
						ready = false;
	
						lastError = message;
						loggger.LogWarning ("PriceModel", "Unable to get list of products - " + message);	
	
						inProgress = false;
				}
		}
}
