/*
 * Wraps the Kochava SDK as a tracking provider. Only LogItem sends anything to Kochava, as a
 * purchase event. The other logging methods format their arguments into pipe- or space-separated
 * text and hand it to SendToLogger. Init sets up the Kochava tracker once per process through a
 * static flag, so instances created later reuse the same tracker.
 */
using FenbeVex.IoC;
using System.Linq;
using UnityEngine;
 
namespace FenbeVex.Utilities
{
	public class KochavaAnalyticsTrackingProvider : BaseAnalyticsTrackingProvider, ITrackingProvider
	{
		/// <summary>
		/// Static, so the SDK setup runs only on the first Init in the process. Later Init calls
		/// still run the base Init but skip the SDK, so an appGUID passed later never reaches
		/// Kochava.
		/// </summary>
		private static bool kochovaInitComplete;

		public KochavaAnalyticsTrackingProvider() 
		{
			tag = "KochavaAnalyticsTrackingProvider";
		}

		public override void Init(string appGUID, bool logEnabled) 
		{
			base.Init(appGUID, logEnabled);

			if(kochovaInitComplete == false) {
				Kochava.Tracker.Config.SetAppGuid(appGUID);
				// SDK logging is off and limited ad tracking is on no matter what logEnabled says;
				// logEnabled only reaches the base Init.
				Kochava.Tracker.Config.SetLogLevel(Kochava.DebugLogLevel.None);
				Kochava.Tracker.Config.SetAppLimitAdTracking(true);
				Kochava.Tracker.Initialize(); 

				kochovaInitComplete = true;
			}
		}

		public void LogEvent(string category, string action, string label = null, long value = 0, bool forceLog = false, params CustomDimension[] customDimension)
		{
			string customdims;

			// Each dimension is rendered by its ToString and the results are joined with commas. A
			// null array leaves the last field empty, so "Quests", "Accepted", "q1", value 0 and
			// no dimensions give "Quests | Accepted | q1 | 0 | ".
			if(customDimension != null)
				customdims = string.Join(",", customDimension.Select(x => x.ToString()).ToArray());
			else
				customdims = string.Empty;

			SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4}", category, action, label, value, customdims), false);
		}

		public void LogTiming(string category, long milliseconds, string name, string label, params CustomDimension[] customDimension)
		{
			SendToLogger(string.Format("{0} {1} {2} {3} {4}", category, name, label, milliseconds, customDimension), false);
		}

		public void StartSession()
		{
			SendToLogger(string.Format("Tracking - Start Session"), false);
		}

		public void StopSession()
		{
			SendToLogger(string.Format("Tracking - Stop Session"), false);
		}

		public void LogTransaction(string transactionID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
		{
			SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5}", transactionID, affiliation, revenue, tax, shipping, currencyCode), false);
		}

		public void LogItem(string transactionID, string name, string SKU, string category, double price, long quantity, string currencyCode, bool forceLog = false)
		{
			// The Kochava event uses the SKU as its name and the UUID from FenbeVex.Core.Utilities
			// as its user id. The name and category arguments only reach the text log.
			Kochava.Event kEvent = new Kochava.Event(Kochava.EventType.Purchase);
			kEvent.price = price;
			kEvent.currency = currencyCode;
			kEvent.name = SKU;
			kEvent.quantity = quantity;
			kEvent.orderId = transactionID;
			kEvent.userId = FenbeVex.Core.Utilities.UUID.Get();

			Kochava.Tracker.SendEvent(kEvent);
			
			SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6}", transactionID, name, SKU, category, price, quantity, currencyCode), false);
		}

		public void OverrideTrackingCode(string iosTrackingCode)
		{

		}
	}
}
