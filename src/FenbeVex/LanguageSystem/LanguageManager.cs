/*
 * Builds and serves a list of selectable languages from the cultures .NET reports, and tracks
 * which one is current. The first read of Languages fills the list lazily: an entry for the system
 * culture, which becomes current, plus entries for specific (non-neutral) cultures, each with a
 * region taken from the culture name. SetCurrentLanguage indexes into that list, so Languages must
 * have been read first or the call does nothing. ISORegionCode supplies the region of the system
 * entry.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;

#endregion

namespace FenbeVex.LanguageSystem
{
    public class LanguageManager : ISingleton, Injectable, IManager
    {
        /// <summary>
        /// Null until Languages is first read, and SetCurrentLanguage skips its work while it is
        /// null.
        /// </summary>
        private List<Language> languages;

        public Language CurrentLanguage
        {
            get { return currentLanguage; }
        }

        private Language currentLanguage;

        public string ISORegionCode
        {
            get
            {
                string result = null;

                try
                {
                    // When CurrentRegion is null, the region is built from the current culture's
                    // LCID instead.
                    result = RegionInfo.CurrentRegion != null
                        ? RegionInfo.CurrentRegion.TwoLetterISORegionName
                        : new RegionInfo(CultureInfo.CurrentCulture.LCID).TwoLetterISORegionName;
                }

                catch (Exception ex)
                {
                    CultureInfo ci = CultureInfo.CurrentCulture;

                    if (ci != null && ci.Name != null)
                    {
                        // Recovers the region from a culture name such as "en-US", giving "US". A
                        // one-part name, or a three-part name such as "zh-Hans-CN", gives no
                        // result and falls through to "unknown region".
                        string[] lsNames = ci.Name.Split('-');

                        if (lsNames.Length == 2)
                        {
                            result = lsNames[1];
                        }
                    }

                    if (string.IsNullOrEmpty(result))
                    {
                        result = "unknown region";
                    }
                }
                return result;
            }
        }

        public void SetCurrentLanguage(int id)
        {
            if (languages != null)
            {
                // An id outside the list range makes the List indexer throw
                // ArgumentOutOfRangeException.
                Language language = languages[id];
                if (language != null)
                {
                    currentLanguage = language;
                }
            }
        }

        public List<Language> Languages
        {
            get
            {
                if (languages == null)
                {
                    languages = new List<Language>();

                    Language lang = new Language();
                    lang.id = 0;

                    lang.englishName = CultureInfo.CurrentCulture.EnglishName + "   *** current system ***";

                    lang.currencySymbol = string.Empty;
                    lang.region = ISORegionCode;
                    lang.culture = CultureInfo.CurrentCulture;
                    languages.Add(lang);

                    currentLanguage = lang;

                    // get all available cultures and filter out neutral (e.g. en, no country code) cultures
                    List<CultureInfo> lLanguages =
                        CultureInfo
                            .GetCultures(CultureTypes.AllCultures)
                            .FindAll(x => !x.IsNeutralCulture).ToList();

                    for (var i = 1; i < lLanguages.Count; i++)
                    {
                        CultureInfo ci = lLanguages[i];
                        lang = new Language();
                        lang.id = i;
                        lang.englishName = ci.EnglishName;
                        lang.currencySymbol = ci.NumberFormat.CurrencySymbol;
                        lang.culture = ci;

                        // get region of culture
                        string[] lNames = ci.Name.Split('-');

                        // Only two-part names such as "de-AT" set a region; other names leave it
                        // unset.
                        if (lNames.Length == 2)
                        {
                            lang.region = lNames[1];
                        }
                        languages.Add(lang);
                    }
                }
                // Re-sorts by region on every read with culture-sensitive string.Compare, so list
                // positions follow region order rather than creation order; null regions sort
                // first.
                languages.Sort((x, b) => string.Compare(x.region, b.region));
                return languages;
            }
        }
    }
}
