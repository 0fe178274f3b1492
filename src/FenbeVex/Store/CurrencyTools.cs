/*
 * Maps an ISO 4217 code to a display symbol by walking the specific cultures .NET knows and
 * returning the symbol of the first region whose currency code matches.
 */
using System.Globalization;

namespace FenbeVex.Store
{
    public static class CurrencyTools
    {
        /// <summary>
        /// Finds the symbol of an ISO 4217 currency code among the known regions.
        /// </summary>
        public static bool TryGetCurrencySymbol(string isoCode, out string symbol)
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                // RegionInfo can reject some culture names; those cultures are skipped.
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (System.ArgumentException)
                {
                    continue;
                }
                // The comparison is ordinal and case-sensitive, so "usd" matches nothing and the
                // method returns false with a null symbol.
                if (region.ISOCurrencySymbol == isoCode)
                {
                    symbol = region.CurrencySymbol;
                    return true;
                }
            }
            symbol = null;
            return false;
        }
    }
}
