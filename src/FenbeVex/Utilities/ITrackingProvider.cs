/*
 * Analytics backend contract. It is set up through Init with an app id and a logging switch, and
 * it starts and stops sessions. It logs events, timings, transactions and items, each with
 * optional custom dimensions.
 */
using FenbeVex.IoC;

namespace FenbeVex.Utilities
{
    public interface ITrackingProvider : Injectable
    {
        /// <summary>
        /// label defaults to null, value to 0 and forceLog to false; custom dimensions come last as
        /// params.
        /// </summary>
        void LogEvent(string category, string action, string label = null, long value = 0, bool forceLog = false, params CustomDimension[] customDimension);
        void LogTiming(string category, long milliseconds, string name, string label, params CustomDimension[] customDimension);
        void StartSession();
        void StopSession();
        void LogTransaction(string transactionID, string affiliation, double revenue, double tax, double shipping, string currencyCode);
        /// <summary>
        /// Takes the same transaction id as LogTransaction, which is how an item is tied to its
        /// transaction.
        /// </summary>
        void LogItem(string transactionID, string name, string SKU, string category, double price, long quantity, string currencyCode, bool forceLog = false);
        void Init(string appGUID, bool logEnabled);
    }
}
