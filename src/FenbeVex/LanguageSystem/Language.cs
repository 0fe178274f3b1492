/*
 * Plain data record for one language; culture is internal, so only same-assembly code sets it.
 */
using System.Globalization;

namespace FenbeVex.LanguageSystem
{
    public class Language
    {
        public int id;
        internal CultureInfo culture;
        public string englishName;
        public string currencySymbol;
        public string region;

        public Language()
        {

        }
    }
}
