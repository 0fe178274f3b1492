namespace FenbeVex.Store
{
    /// <summary>
    /// Currenct used to purchase.
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// RealMoney is the default value 0.
        /// </summary>
        RealMoney,
        HardCurrency,
        SoftCurrency,
        Advertisement,
    }
}
