/*
 * Adapts the static StoreKitBridge plugin to the IStoreNativeBridge interface. The constructor
 * initializes the plugin with the device UUID and subscribes five private handlers to the plugin's
 * events. Each handler wraps its callback in a Task added to the UI task queue, so this class's
 * public events are raised when that queue runs the task, not inside the plugin callback. Outgoing
 * calls (purchase, finish, re-trigger unfinished transactions, product lookup) go straight to the
 * plugin. Uninit removes the plugin-side subscriptions.
 */
using System;
using Plugins.StoreKitPlugin;
using FenbeVex.Core.Tasks;
using FenbeVex.Core.Utilities;
using System.Collections.Generic;
using Plugins.StoreCommon;
using FenbeVex.Utilities;

namespace FenbeVex.Store
{
		public class GooglePlayNativeBridge : IStoreNativeBridge
		{
				private IUITaskQueue uiQueue;

				public event Action<IList<StoreProduct>> onGetProductsDone;
				public event Action<string> onGetProductsError;
				public event Action<string, string> onCanceled;
				public event Action<string, string, string> onError;
				public event Action<PaymentPlatform, string, string, string> onPurchased;

				public GooglePlayNativeBridge (IUITaskQueue queue)
				{
						StoreKitBridge.Init (UUID.Get (), null);
						StoreKitBridge.onPurchased += OnProductPurchaseAwaitingConfirmationEvent;
						StoreKitBridge.onError += OnPurchaseFailed;
						StoreKitBridge.onCanceled += OnPurchaseCanceled;
						StoreKitBridge.onGetProductsDone += OnGetProductsDone;
						StoreKitBridge.onGetProductsError += OnGetProductsError;

						// Handlers subscribed above only add tasks to uiQueue when a plugin event
						// fires, which happens after construction has finished.
						uiQueue = queue;
				}

				private void OnGetProductsDone (IList<StoreProduct> list)
				{
						uiQueue.Add (new Task (() => {
								onGetProductsDone.Dispatch (list);
						}));
				}

				private void OnGetProductsError (string error)
				{
						uiQueue.Add (new Task (() => {
								onGetProductsError.Dispatch (error);
						}));
				}

				private void OnProductPurchaseAwaitingConfirmationEvent (string transactionId, string productId, string receipt)
				{
						uiQueue.Add (new Task (() => {
								// Every purchase from this bridge is tagged
								// PaymentPlatform.Android; MZStoreProvider uses that tag to choose
								// the request fields and the response type.
								onPurchased.Dispatch (PaymentPlatform.Android, transactionId, productId, receipt);
						}));
				}

				private void OnPurchaseFailed (string transactionId, string productId, string error)
				{
						uiQueue.Add (new Task (() => {
								onError.Dispatch (transactionId, productId, error);
						}));
				}

				private void OnPurchaseCanceled (string transactionId, string productId)
				{
						uiQueue.Add (new Task (() => {
								onCanceled.Dispatch (transactionId, productId);
						}));
				}

				public void FinishTransaction (string transactionId, string purchaseData)
				{
						// The plugin receives only the purchase data; transactionId is not passed
						// on.
						StoreKitBridge.FinishTransaction (purchaseData);
				}

				public void PurchaseProduct (string productId)
				{
						StoreKitBridge.PurchaseProduct (productId);
				}

				public void TriggerUnfinishedTransactions ()
				{
						StoreKitBridge.TriggerUnfinishedTransactions ();
				}

				public void ValidateProductIdentifiers (IList<string> ids, 
				                                       Action<IList<StoreProduct>> onDone, Action<string> onError)
				{
						// The callbacks are attached to the public events that OnGetProductsDone
						// and OnGetProductsError raise through the UI queue, so the result arrives
						// only after the queue runs that task.
						onGetProductsDone += onDone;
						onGetProductsError += onError;

						StoreKitBridge.ValidateProductIdentifiers (ids);
				}

				public void Uninit ()
				{
						// Only the plugin subscriptions are removed; listeners attached to this
						// class's own events are left attached.
						StoreKitBridge.onPurchased -= OnProductPurchaseAwaitingConfirmationEvent;
						StoreKitBridge.onError -= OnPurchaseFailed;
						StoreKitBridge.onCanceled -= OnPurchaseCanceled;
						StoreKitBridge.onGetProductsDone -= OnGetProductsDone;
						StoreKitBridge.onGetProductsError -= OnGetProductsError;
				}
		}
}
