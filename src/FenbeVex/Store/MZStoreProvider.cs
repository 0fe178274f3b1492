/*
 * Runs real-money purchases through a native store bridge and confirms each one with a game server
 * before rewarding it. PurchaseProduct records the item through the base class, then either starts
 * a native purchase or buys internally. A purchase event from the bridge queues a StoreTransaction
 * in toBeValidated. Init starts a coroutine that waits for the price model, takes the last queued
 * transaction, posts a form built from it, parses the JSON reply by platform, and then rewards the
 * user, reports a failure, or retries after five seconds. Uninit detaches the bridge events and
 * stops the coroutine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

using Plugins.StoreCommon;
using FenbeVex.IoC;
using Newtonsoft.Json;
using FenbeVex.Core.Store;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Core.Network;
using FenbeVex.Core.Utilities;
using FenbeVex.Utilities;

namespace FenbeVex.Store
{
		public class MZStoreProvider : BaseStoreProvider
		{
				/// <summary>
				/// Path appended to the active startup config's serverUrl to form the validation
				/// endpoint.
				/// </summary>
				string mzServerValidationURL ;
				private IStoreNativeBridge nativeBridge;
				/// <summary>
				/// Transactions waiting for server validation; the coroutine always reads the last
				/// entry, and isBusy stays true while any remain.
				/// </summary>
				private IList<StoreTransaction> toBeValidated;
				/// <summary>
				/// Text describing the validation coroutine's current step, exposed through
				/// InternalStatus.
				/// </summary>
				private string internalStatus;
				private CoroutineExecutor.CoroutineItem coroutine;
			
				public MZStoreProvider (IStoreNativeBridge nativeBridge, string mzServerValidationURL)
				{
						this.nativeBridge = nativeBridge;
						this.mzServerValidationURL = mzServerValidationURL;
				}

				public override void Init (PurchaseItem[] purchasesItems, IPriceModel priceModel)
				{
						base.Init (purchasesItems, priceModel);
						// The queue must exist before the coroutine starts and the bridge events
						// are subscribed, because both the coroutine and PurchaseDoneHandler read
						// it.
						toBeValidated = new List<StoreTransaction> ();
						coroutine = CoroutineExecutor.StartCoroutine (ValidateTransactions ());
						nativeBridge.onPurchased += PurchaseDoneHandler;
						nativeBridge.onError += OnPurchaseFailed;
						nativeBridge.onCanceled += OnPurchaseCanceled;
				}

				public override void Uninit ()
				{
						base.Uninit ();
						nativeBridge.onPurchased -= PurchaseDoneHandler;
						nativeBridge.onError -= OnPurchaseFailed;
						nativeBridge.onCanceled -= OnPurchaseCanceled;
						nativeBridge.Uninit ();
	

						// The null check and reset let Uninit run more than once without stopping
						// the coroutine twice.
						if (coroutine != null) {
								CoroutineExecutor.StopCoroutine (coroutine);
								coroutine = null;
						}
				}

				public override void TriggerUnfinishedTransactions ()
				{
						nativeBridge.TriggerUnfinishedTransactions ();
				}

				public override void GetProducts (IList<string> ids)
				{
						nativeBridge.ValidateProductIdentifiers (ids, HandleGetProductsResult, HandleGetProductsFailed);
				}

				public override void PurchaseProduct (PurchaseItem purchaseItem)
				{
			
						// A new purchase is refused while a previous one is flagged in progress,
						// including while the validation coroutine has set PurchaseInProgress.
						if (PurchaseInProgress) {
								throw new System.Exception ("Can not start new purchase - still validating previous purchases");
						}

						// The URL built here is only logged; each validation request rebuilds it
						// through GetValidationUrl.
						var cfgModel = this.Resolve<StartupConfigModel> ();
						var config = cfgModel.UsingStartupConfig;
						string url = config.serverUrl + mzServerValidationURL; 
						logger.LogFormat (UnityEngine.LogType.Log, "[AppStoreProvider] Server url: {0}", url);
						logger.LogFormat (UnityEngine.LogType.Log, "[AppStoreProvider] Config name: {0}", config.name);

						// set the item to be purchased
						base.PurchaseProduct (purchaseItem);

						// Items that cannot be bought internally go to the native store, whose
						// outcome returns through PurchaseDoneHandler, OnPurchaseFailed or
						// OnPurchaseCanceled.
						if (!CanBuyInternaly (purchaseItem)) {
								nativeBridge.PurchaseProduct (purchaseItem.GetProductId ());
						} else {
								BuyInternally ();
						}
				}

				public override string GetErrorMessage (string error)
				{
			
						// The error text is matched by substring to choose a message, and {0} is
						// filled with the store name at the end. On Android, any error without
						// either marker becomes "Cannot connect to Google Play Store. ..."; the
						// two specific messages contain no placeholder, so Format leaves them
						// unchanged.
						string errorMessage = "Cannot connect to {0}. Make sure you have a stable internet connection and you are signed in the {0}.";
						if (error.Contains ("7:Item Already Owned")) {
								errorMessage = "The purchase of this package is pending. Please log in to the game on the device the purchase was started to complete the transaction.";
						} else if (error.Contains ("Invalid Value")) {
								errorMessage = "The purchase of this package failed because the transaction is not valid. Purchases made on rooted devices or using a CheatEngine are not allowed.";
				
						}
						logger.LogWarning ("MZStoreProvider", error);


						string storeName = "";
						switch (Application.platform) {
						case RuntimePlatform.IPhonePlayer:
								storeName = "App Store";
								break;
						case RuntimePlatform.Android:
								storeName = "Google Play Store";
								break;
						default:
								storeName = "Store";
								break;
						}

						return string.Format (errorMessage, storeName);
				}

				public override bool isBusy {
						get {
								return toBeValidated.Count > 0 || PurchaseInProgress;
						}
				}

				public override string InternalStatus {
						get {
								return internalStatus;
						}
				}

				private void PurchaseDoneHandler (PaymentPlatform platform, string transactionId, string productId, string receipt)
				{
						// A transaction id that is already queued is not added again, so a
						// purchase the native store reports twice is validated once while it
						// waits.
						if (toBeValidated.Find (x => x.transactionIdentifier.Equals (transactionId)) == null) {
								LogInfo ("PurchaseDoneHandler - start validation" + productId);
								StoreTransaction transaction = new StoreTransaction (productId, transactionId, string.Empty, 1, platform, receipt, string.Empty);
								toBeValidated.Add (transaction);
						} else {
								LogInfo ("PurchaseDoneHandler - item is already wating for validation" + productId);
						}
				}

				private void OnPurchaseFailed (string transactionId, string productId, string error)
				{
						// On Android a failed purchase is not finished by id; instead, unfinished
						// transactions are re-triggered. Other platforms finish the transaction
						// directly.
						if (Application.platform == RuntimePlatform.Android) {
								nativeBridge.TriggerUnfinishedTransactions ();
						} else {
								nativeBridge.FinishTransaction (transactionId, null);
						}
						HandlePurchaseFailed (error, transactionId, productId);
				}

				private void OnPurchaseCanceled (string transactionId, string productId)
				{
						// on android "FinishTransaction" for canceled transactions will not do anything
			

						if (Application.platform != RuntimePlatform.Android) {
								// The transaction is finished here only on non-Android platforms;
								// HandlePurchaseCanceled runs on every platform.
								nativeBridge.FinishTransaction (transactionId, null);
						}
						HandlePurchaseCanceled (transactionId, productId);
				}

				/// <summary>
				/// Each time item is bought via native purchase, it must be validated. This coroutine is responsible for validating them 
				/// </summary>
				/// <returns>The transactions.</returns>
				private IEnumerator ValidateTransactions ()
				{
						// Once set, this flag is never cleared, so the coroutine raises
						// PurchaseInProgress at most once in its lifetime.
						bool showProgressPopupOnlyOnceFlag = false;

						// The loop has no exit; it ends only when Uninit stops the coroutine or an
						// exception escapes the iterator.
						while (true) {

								// wait till price model is ready before trying to validate transactions
								while (!priceModel.IsReady) {
										// CreateRequestForm reads the price and currency, and
										// those calls throw while the price model is not ready.
										yield return null;
								}

								// The coroutine polls once per resume while the queue is empty.
								while (toBeValidated.Count == 0) {
										internalStatus = "No purchase to validate";
										// no transactions to validate
										yield return null;
								}

								if (!PurchaseInProgress && !showProgressPopupOnlyOnceFlag) {
										showProgressPopupOnlyOnceFlag = true;
										PurchaseInProgress = true;
								}

								// get last transaction which has to be validated
								StoreTransaction t = toBeValidated.Last ();


								// find purchase item which has to be validated
								var storeUtils = this.Resolve<StoreUtils> ();
								// If no item matches, the exception thrown below leaves the
								// iterator, which ends this loop, so no later transaction is
								// validated.
								itemToPurchase = storeUtils.GetPurchaseItem (t, purchasesItems);
						
								if (itemToPurchase == null) {
										throw new System.Exception ("Can not find Purchase item with id " + t.productIdentifier + " transaction " + t.transactionIdentifier);
								}

								PurchaseItem purchaseItem = itemToPurchase;

								// The URL is read per transaction from the startup config
								// currently in use.
								string url = GetValidationUrl ();

								var requestForm = CreateRequestForm (t, itemToPurchase);
								LogInfo ("Handle purchase - Request started " + Time.realtimeSinceStartup);
			
								internalStatus = "Request to interal servers in progress";
								var request = transport.Request (url, requestForm, null, "application/json", 10u, 3u);
								yield return request.networkYieldInstruction;
								internalStatus = "Request done";

								LogInfo ("Handle purchase - Request ended " + Time.realtimeSinceStartup);

								// On a transport failure the transaction stays queued, so the same
								// one is sent again after the five-second pause.
								if (!request.success) {
										string msg = "server responded with error: " + request.error + " url:" + url;

										HandlePurchaseFailed (msg, t.transactionIdentifier, t.productIdentifier);
										yield return new WaitForSeconds (5);
								} else {

										var serverResponse = ParseServerResponse (t, request);
										// An unparseable reply also leaves the transaction queued
										// for a retry.
										if (serverResponse == null) {
												string msg = "purchase validation failed. could not parse server response: " + request.result;
												HandlePurchaseFailed (msg, t.transactionIdentifier, t.productIdentifier);
												yield return new WaitForSeconds (5);
										} else if (!serverResponse.IsValidResponse ()) {
												// An INVALID_VALUE reply removes the transaction and
												// finishes it in the native store. Any other invalid
												// reply removes it without finishing it natively.
												if (serverResponse.GetValidationError () == ValidationError.INVALID_VALUE) {
														this.toBeValidated.Pop ();
														nativeBridge.FinishTransaction (t.transactionIdentifier, t.confirmationData); //receipt
														string msg = "purchase validation failed. invalid transactionId because of rooted device or cheater: " + request.result;
														HandlePurchaseFailed (msg, t.transactionIdentifier, t.productIdentifier);
												} else {
														this.toBeValidated.Pop ();
														string msg = "purchase validation failed. invalid server response: " + request.result;
														HandlePurchaseFailed (msg, t.transactionIdentifier, t.productIdentifier);
												}
												yield return new WaitForSeconds (5);
										} else {
												LogInfo ("Handle purchase - Parsing complete " + request.result);

												if (!serverResponse.PurchaseSuccessful ()) {
														if (t.paymentPlatform == PaymentPlatform.Android && serverResponse.IsPurchased () && serverResponse.IsConsumed ()) {
																LogWarning ("Handle purchase - validation failed because of prior consumption was half way successful");
																// similar case as successful validation will also be done - will finish transaction and show Failed popup
																toBeValidated.Pop ();
																// validated transactions must be declared so in native store (either consumed on Android or finished on iOS)
																nativeBridge.FinishTransaction (t.transactionIdentifier, t.confirmationData); //receipt
				
																// delay resetting PurchaseInProgress flag to not trigger validation before ui switch to Failed state
																CoroutineExecutor.StartCoroutine (ResetPurchaseInProgressDelayed ());

														} else {
																// Any other unsuccessful validation is removed and
																// finished, so the native store does not deliver it
																// again.
																toBeValidated.Pop ();
																nativeBridge.FinishTransaction (t.transactionIdentifier, t.confirmationData); //receipt
																string msg = "GARTALIN server payment validation was not succesful";
																HandlePurchaseFailed (msg, t.transactionIdentifier, t.productIdentifier);
														}
														yield return new WaitForSeconds (5);
				
												} else {
														// The user is rewarded before the transaction is
														// removed and finished natively, so it is never
														// finished in the store unless the award call
														// returns.
														LogInfo ("Handle purchase - validated,  trying to give Product to user and consume it");

							
														// award user its items
														HandlePurchaseComplete (t, purchaseItem);

														// remove transaction and allow next transaction to be validated
														toBeValidated.Pop ();

														// validated transactions must be declared so in native store
														nativeBridge.FinishTransaction (t.transactionIdentifier, t.confirmationData); //receipt
												}				
										}
								}
						}
				}

				private string GetValidationUrl ()
				{
						var cfgModel = this.Resolve<StartupConfigModel> ();
						var config = cfgModel.UsingStartupConfig;
						return config.serverUrl + mzServerValidationURL; 
				}

				/// <summary>
				/// Picks the response type from the transaction's platform. A deserialization
				/// exception, or any platform other than iOS and Android, gives null, which the
				/// coroutine treats as unparseable and retries.
				/// </summary>
				private IMZServerPurchaseConfirmationResponse ParseServerResponse (StoreTransaction t, NetworkTask request)
				{
						try {
								if (t.paymentPlatform == PaymentPlatform.iOS) {
										return JsonConvert.DeserializeObject<IosMZServerPurchaseConfirmationResponse> (request.result);
								} else if (t.paymentPlatform == PaymentPlatform.Android) {
										return JsonConvert.DeserializeObject<AndroidMZServerPurchaseConfirmationResponse> (request.result);
								}

						} catch {
						}
						return null;
				}

				#region "Debug.Log" methods

				private void LogInfo (string msg)
				{
						logger.Log ("MZStoreProvider", msg);
				}

				private void LogError (string msg)
				{
						logger.LogError ("MZStoreProvider", msg);
				
				}

				private void LogWarning (string msg)
				{
						logger.LogWarning ("MZStoreProvider", msg);
				}

				#endregion 

				/// <summary>
				/// amount is the sum of minValue over the item's resource transactions whose
				/// resource id is 3: entries of 100 and 50 give 150, and none gives 0.
				/// </summary>
				private WWWForm CreateRequestForm (StoreTransaction t, PurchaseItem purchaseItem)
				{
			
						// Price and currency come from the IPriceModel resolved from the
						// container, not from the priceModel field the coroutine waits on.
						var priceMod = this.Resolve<IPriceModel> ();
			
						int amount = 0;
						if (purchaseItem.resources != null) {
								IList<GameResourceTransaction> gemsTransactions = purchaseItem.resources.FindAll (x => x.resource.id == 3);
								foreach (var tr in gemsTransactions)
										amount += tr.minValue;
						}

						string uid = UUID.Get ();
			
						string receiptData = t.confirmationData;
						// GetCurrency and GetPrice throw unless that model is ready and the item
						// is real money; GetPrice also throws when no price was stored for the
						// item.
						string currencyKey = priceMod.GetCurrency (purchaseItem);
						string transactionId = t.transactionIdentifier;
						// The float is turned into text with its default ToString, so its format
						// follows the current culture.
						string price = "" + priceMod.GetPrice (purchaseItem);

						WWWForm form = new WWWForm ();
						form.AddField ("uid", uid);
						form.AddField ("amount", amount);
						form.AddField ("currencyKey", currencyKey);
						form.AddField ("price", price);

						// iOS sends the receipt and the transaction id; Android sends the receipt
						// as androidResponse with no transaction id. Any other platform throws,
						// which ends the validation coroutine.
						if (t.paymentPlatform == PaymentPlatform.iOS) {
								form.AddField ("receiptData", receiptData);

								form.AddField ("facebook_uid", "null");

								form.AddField ("transactionId", transactionId);
				
						} else if (t.paymentPlatform == PaymentPlatform.Android) {
								form.AddField ("androidResponse", receiptData);

								form.AddField ("facebookUid", "null"); 
				
						} else
								throw new System.Exception ("payment platform not supported yet: " + t.paymentPlatform);
			
						return form;

				}




		}
}
