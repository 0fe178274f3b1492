/*
 * Forwards game analytics calls to a GoogleAnalyticsV4 component and echoes each call through the
 * base class's SendToLogger. Init creates that component on a new GameObject and fills in its
 * tracking codes and app identity. Every other method uses the googleAnalytics field that Init
 * sets, so Init must run first. Each logging method builds the matching hit builder from its
 * arguments, adds any CustomDimension pairs, hands the builder to the component, then logs a
 * summary line. Only LogEvent and LogItem pass a caller's forceLog flag through to that summary.
 */
using UnityEngine;
using System.Linq;
using FenbeVex.IoC;

namespace FenbeVex.Utilities
{
    /// <summary>
    /// Pairs a custom dimension index with its value. The logging methods copy each pair onto a hit
    /// builder, and ToString feeds LogEvent's summary line.
    /// </summary>
    public class CustomDimension
    {
        public int dimensionNumber;
        public string value;

        public CustomDimension(int dimensionNumber, string value)
        {
            this.dimensionNumber = dimensionNumber;
            this.value = value;
        }

        public override string ToString()
        {
            return string.Format("CustomDimension(dimensionNumber={0}, value={1})", dimensionNumber, value);
        }
    }

    public class GoogleAnalyticsTrackingProvider : BaseAnalyticsTrackingProvider, Injectable, ITrackingProvider
    {
        /// <summary>
        /// Null until Init runs, and every tracking method dereferences it.
        /// </summary>
        private GoogleAnalyticsV4 googleAnalytics;

        public GoogleAnalyticsTrackingProvider()
        {
            tag = "GoogleAnalyticsTrackingProvider";
        }

        public override void Init(string appGUID, bool logEnabled)
        {
            base.Init(appGUID, logEnabled);

            GameObject googleAnalyticsGameObject = new GameObject("GoogleAnalytics");
            // The object stays inactive so the component's Awake is deferred until activation,
            // after the tracking codes and app fields below are assigned.
            googleAnalyticsGameObject.SetActive(false);
            googleAnalytics = googleAnalyticsGameObject.AddComponent<GoogleAnalyticsV4>();
            // With a null or empty appGUID, the tracking codes keep the component's own values.
            if (!string.IsNullOrEmpty(appGUID))
            {
                googleAnalytics.IOSTrackingCode = appGUID;
                googleAnalytics.otherTrackingCode = appGUID;
                googleAnalytics.androidTrackingCode = appGUID;
            }
                
            googleAnalytics.bundleVersion = Application.version;
            googleAnalytics.bundleIdentifier = Application.identifier;
            googleAnalytics.productName = Application.productName;
            googleAnalytics.logLevel = GoogleAnalyticsV4.DebugMode.WARNING;
            googleAnalyticsGameObject.SetActive(true);

            SendToLogger(string.Format("Init Tracking - appGUID:{0}, bundleVersion:{1}, bundleIdentifier: {2}", appGUID, googleAnalytics.bundleVersion, googleAnalytics.bundleIdentifier), true);
        }
        #region ITrackingProvider implementation

        public void LogEvent(string category, string action, string label = null, long value = 0, bool forceLog = false, params CustomDimension[] customDimension)
        {
            EventHitBuilder eventHitBuilder = new EventHitBuilder();
            eventHitBuilder.SetEventCategory(category);
            eventHitBuilder.SetEventAction(action);
            eventHitBuilder.SetEventLabel(label);
            eventHitBuilder.SetEventValue(value);

            // When called without dimensions, customDimension is an empty array and this loop adds
            // nothing.
            foreach (var dimension in customDimension)
            {
                eventHitBuilder.SetCustomDimension(dimension.dimensionNumber, dimension.value);
            }

            googleAnalytics.LogEvent(eventHitBuilder);

            // Dimensions are joined with commas in their ToString form; for example, two give
            // "CustomDimension(dimensionNumber=1, value=a),CustomDimension(dimensionNumber=2,
            // value=b)".
            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4}", category, action, label, value, customDimension == null ? string.Empty : string.Join(",", customDimension.Select(x => x.ToString()).ToArray())), forceLog);
        }

        public void LogTiming(string category, long milliseconds, string name, string label, params CustomDimension[] customDimension)
        {

            // Each setter returns the builder, so the calls chain, and the dimensions below are
            // added to the same instance before it is sent.
            TimingHitBuilder timingHitBuilder = new TimingHitBuilder().SetTimingCategory(category).SetTimingInterval(milliseconds).SetTimingName(name).SetTimingLabel(label);

            foreach (var dimension in customDimension)
            {
                timingHitBuilder.SetCustomDimension(dimension.dimensionNumber, dimension.value);
            }

            googleAnalytics.LogTiming(timingHitBuilder);

            // Timing summaries are always logged unforced.
            SendToLogger(string.Format("{0} {1} {2} {3}", category, name, label, milliseconds), false);
        }

        public void StartSession()
        {
            googleAnalytics.StartSession();

            // The logged clientId is the device's unique identifier from SystemInfo.
            SendToLogger(string.Format("Tracking - Start Session, clientId:" + SystemInfo.deviceUniqueIdentifier), false);
        }

        public void StopSession()
        {
            googleAnalytics.StopSession();

            SendToLogger(string.Format("Tracking - Stop Session"), false);
        }

        public void LogTransaction(string transactionID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
        {
            googleAnalytics.LogTransaction(new TransactionHitBuilder().SetTransactionID(transactionID).
            SetAffiliation(affiliation).SetRevenue(revenue).SetTax(tax).SetShipping(shipping).SetCurrencyCode(currencyCode));

            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5}", transactionID, affiliation, revenue, tax, shipping, currencyCode), false);
        }

        public void LogItem(string transactionID, string name, string SKU, string category, double price, long quantity, string currencyCode, bool forceLog = false)
        {
            googleAnalytics.LogItem(new ItemHitBuilder().SetTransactionID(transactionID).SetSKU(SKU).SetName(name).SetCategory(category).SetPrice(price).SetQuantity(quantity).SetCurrencyCode(currencyCode));

            SendToLogger(string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6}", transactionID, name, SKU, category, price, quantity, currencyCode), forceLog);
        }

        #endregion

    }
}
