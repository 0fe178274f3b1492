/*
 * Tracking provider that sends nothing anywhere and writes each call as text through SendToLogger.
 * Logging is on from construction, though Init can still turn it off later.
 */
using UnityEngine;
using FenbeVex.IoC;

namespace FenbeVex.Utilities
{
    public class DummyAnalyticsTrackingProvider : BaseAnalyticsTrackingProvider, ITrackingProvider
    {
        public DummyAnalyticsTrackingProvider()
        {
            tag = "DummyAnalyticsTrackingProvider";
            logEnabled = true;
        }

        public void LogEvent(string category, string action, string label = null, long value = 0, bool forceLog = false, params CustomDimension[] customDimension)
        {
            // An empty params array joins to an empty string. For example, category ui, action
            // tap, no label, value 0 and no dimensions log "ui | tap |  | 0 | ", because a null
            // label formats as empty.
            string d = customDimension == null ? string.Empty : string.Join(",", customDimension.Select(x => x.ToString()).ToArray());
            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4}", category, action, label, value, d));
        }

        public void LogTiming(string category, long milliseconds, string name, string label, params CustomDimension[] customDimension)
        {
            SendToLogger(string.Format("{0} {1} {2} {3} {4}", category, name, label, milliseconds, customDimension));
        }

        public void StartSession()
        {
            SendToLogger(string.Format("Tracking - Start Session"));
        }

        public void StopSession()
        {
            SendToLogger(string.Format("Tracking - Stop Session"));
        }

        public void LogTransaction(string transactionID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
        {
            // Numbers are formatted with the current culture, so the decimal separators in
            // revenue, tax and shipping can differ between devices.
            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5}",
                                       transactionID, affiliation, revenue, tax, shipping, currencyCode));
        }

        public void LogItem(string transactionID, string name, string SKU, string category, double price, long quantity, string currencyCode, bool forceLog = false)
        {
            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6}",
                                       transactionID, name, SKU, category, price, quantity, currencyCode));
        }
    }
}
