/*
 * Holds prices and currency codes for purchase items and answers price queries. Init must run
 * first: it stores the items, logger, store provider and real-money switch, and creates the two
 * maps the other methods read. This class's RequestPrices finishes synchronously. Subclasses
 * override it to fill the maps from a store, toggling the inProgress and ready flags that
 * InProgress and IsReady expose. Real-money queries throw until the model is ready.
 */
using System;
using System.Collections.Generic;

using FenbeVex.Store;
using FenbeVex.UserResourceEngine;
using UnityEngine;

namespace FenbeVex.Core.Store.Prices
{
		public class PriceModel : IPriceModel
		{
				protected ILogger loggger;
				protected IStoreProvider storeProvider;

				protected bool ready;
				protected bool disableRealMoneyPurchase;
				/// <summary>
				/// Filled by RequestPrices implementations and read by GetPrice; entries are keyed
				/// by the PurchaseItem instances passed to Init.
				/// </summary>
				protected IDictionary<PurchaseItem, float> purchaseItemToPrice;
				protected IDictionary<PurchaseItem, string> purchaseItemToCurrency;
				protected PurchaseItem[] items;

				protected bool inProgress;
				protected string lastError;

				public PriceModel ()
				{
				}

				public void Init (PurchaseItem[] items, ILogger loggger, bool disableRealMoneyPurchase, IStoreProvider storeProvider)
				{
						this.items = items;
						this.loggger = loggger;
						this.disableRealMoneyPurchase = disableRealMoneyPurchase;
						this.storeProvider = storeProvider;
						purchaseItemToPrice = new Dictionary<PurchaseItem, float> ();
						purchaseItemToCurrency = new Dictionary<PurchaseItem, string> ();
				}
          
				public string GetCurrency (PurchaseItem item)
				{
						if (item.currencyType == CurrencyType.RealMoney) {
								if (!IsReady) {
										throw new System.Exception ("Model is not yet ready");
								}
								string val;
								if (!purchaseItemToCurrency.TryGetValue (item, out val)) {
										// An item with no stored currency reports "USD"; the base
										// RequestPrices never fills this map, so with it every
										// real-money item reports USD.
										val = "USD";
								}
								return val;			
						} 
						
						throw new System.Exception ("Not a real money purchase");
				}

				public virtual float GetPrice (PurchaseItem item)
				{
						// Hard-currency items return their configured price even before the model
						// is ready; currency types other than hard currency and real money always
						// price at 0.
						if (item.currencyType == CurrencyType.HardCurrency) {
								return item.price;
						} else if (item.currencyType == CurrencyType.RealMoney) {
								if (!IsReady) {
										throw new System.Exception ("Model is not yet ready");
								}
								float val;
								if (!purchaseItemToPrice.TryGetValue (item, out val)) {
										throw new System.Exception ("Price not found");
								}
								return val;			
						} else {
								return 0;
						}
				}

				public bool IsReady {
						get {
								return ready;
						}
				}

				public bool InProgress {
						get {
								return inProgress;
						}
				}

				public virtual void RequestPrices ()
				{
						// A call made while a request is running is ignored rather than queued.
						if (InProgress) {
								return;
						}

						inProgress = true;
						ready = false;
					
						// When real-money purchase is allowed, the model is ready at once with
						// every item priced 0 (items A and B both map to 0). When it is disabled,
						// ready stays false, so real-money GetPrice and GetCurrency throw.
						if (!disableRealMoneyPurchase) {
								ready = true;
								foreach (var x in items) {
										purchaseItemToPrice [x] = 0;
								}
						}
					
						inProgress = false;
				}

				public string GetErrorMessage ()
				{
						return lastError;
				}

				public void SetErrorMessage (string error)
				{
						lastError = error;
				}
		}
}
