// Stand-in for Google Analytics' plug-in (GoogleAnalyticsV4 and its hit builders): it records the hits it is given and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode { ERROR, WARNING, INFO, VERBOSE }

    /// <summary>
    /// None of these settings is read in this stub; the plug-in sets up its trackers from the
    /// tracking codes and log level.
    /// </summary>
    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public DebugMode logLevel = DebugMode.WARNING;
    public bool sessionRunning;

    // Every hit logged, in order: event, timing, transaction and item builders.
    public readonly List<HitBuilder> Hits = new List<HitBuilder>();

    /// <summary>
    /// Only sessionRunning changes here, while the plug-in's StartSession and StopSession start and
    /// end a session on its tracker.
    /// </summary>
    public void StartSession() { sessionRunning = true; }
    public void StopSession() { sessionRunning = false; }
    public void LogEvent(EventHitBuilder builder) { Hits.Add(builder); }
    public void LogTiming(TimingHitBuilder builder) { Hits.Add(builder); }
    public void LogTransaction(TransactionHitBuilder builder) { Hits.Add(builder); }
    public void LogItem(ItemHitBuilder builder) { Hits.Add(builder); }
}

public abstract class HitBuilder
{
    public readonly Dictionary<int, string> CustomDimensions = new Dictionary<int, string>();
}

public abstract class HitBuilder<T> : HitBuilder where T : HitBuilder<T>
{
    public T SetCustomDimension(int dimensionNumber, string value)
    {
        CustomDimensions[dimensionNumber] = value;
        return (T)this;
    }
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    public string category, action, label;
    public long value;

    public EventHitBuilder SetEventCategory(string v) { category = v; return this; }
    public EventHitBuilder SetEventAction(string v) { action = v; return this; }
    public EventHitBuilder SetEventLabel(string v) { label = v; return this; }
    public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}

public class TimingHitBuilder : HitBuilder<TimingHitBuilder>
{
    public string category, name, label;
    public long interval;

    public TimingHitBuilder SetTimingCategory(string v) { category = v; return this; }
    public TimingHitBuilder SetTimingInterval(long v) { interval = v; return this; }
    public TimingHitBuilder SetTimingName(string v) { name = v; return this; }
    public TimingHitBuilder SetTimingLabel(string v) { label = v; return this; }
}

public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
    public string transactionID, affiliation, currencyCode;
    public double revenue, tax, shipping;

    public TransactionHitBuilder SetTransactionID(string v) { transactionID = v; return this; }
    public TransactionHitBuilder SetAffiliation(string v) { affiliation = v; return this; }
    public TransactionHitBuilder SetRevenue(double v) { revenue = v; return this; }
    public TransactionHitBuilder SetTax(double v) { tax = v; return this; }
    public TransactionHitBuilder SetShipping(double v) { shipping = v; return this; }
    public TransactionHitBuilder SetCurrencyCode(string v) { currencyCode = v; return this; }
}

public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
    public string transactionID, name, SKU, category, currencyCode;
    public double price;
    public long quantity;

    public ItemHitBuilder SetTransactionID(string v) { transactionID = v; return this; }
    public ItemHitBuilder SetName(string v) { name = v; return this; }
    public ItemHitBuilder SetSKU(string v) { SKU = v; return this; }
    public ItemHitBuilder SetCategory(string v) { category = v; return this; }
    public ItemHitBuilder SetPrice(double v) { price = v; return this; }
    public ItemHitBuilder SetQuantity(long v) { quantity = v; return this; }
    public ItemHitBuilder SetCurrencyCode(string v) { currencyCode = v; return this; }
}
