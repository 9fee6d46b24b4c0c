/*
 * Turns the locale ID Office passes during recognition into the ILocale the number matcher reads.
 * The default country rule comes from the Windows locale's two-letter ISO 3166 country name
 * converted to a calling code, or from the desktop country code when that fails; it is computed
 * once per instance and cached. Custom matching rules come from OfficeConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;

using log4net;

using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OfficeSmartTag
{
    public class SmartTagLocale : ILocale
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private uint localeId;
        private CountryRule defaultCountryRule;

        [DllImport("kernel32.dll", EntryPoint = "GetLocaleInfo")]
        public static extern int GetLocaleInfo(uint locale, SmartTagLocale.LCTYPE lctype, StringBuilder data, int cchData);

        public enum LCTYPE : uint
        {
            NONE = 0,
            LOCALE_SISO3166CTRYNAME = 0x0000005A, // ISO abbreviated country name (ISO 3166)
        }

        public SmartTagLocale(uint id)
        {
            localeId = id;
        }
        
        private static string GetLocaleInfo(uint locale)
        {
            string rc = string.Empty;
            try
            {
                StringBuilder sb = new StringBuilder(256);
                int retVal = GetLocaleInfo(locale, LCTYPE.LOCALE_SISO3166CTRYNAME, sb, sb.Capacity);
                if (retVal > 0)
                {
                    // The returned count includes the terminating null, so one character is
                    // dropped: a two-letter name returns 3 and yields 2 characters. A return of 0
                    // means failure and leaves the result empty.
                    rc = sb.ToString().Substring(0, retVal - 1);
                }
            }
            catch  
            {
            }
            return rc;
        }

        #region ILocale Members

        public CountryRule DefaultCountryRule
        {
            get 
            {
                if (defaultCountryRule == null)
                {
                    string iso = GetLocaleInfo(localeId);

                    string countryCode = string.Empty;

                    // Only a two-letter code known to CountryNames is used; anything else,
                    // including an empty lookup, falls back to the desktop country code.
                    if (!string.IsNullOrEmpty(iso) && iso.Length == 2 &&
                            CountryNames.Instance.IsoToName(iso.ToLower()) != null)
                    {
                        short isoCode = IsoUtilities.IsoToCallingCode(iso.ToLower());
                        // A calling code of 0 or less becomes an empty country code, e.g. 44 gives
                        // "44" but 0 gives "".
                        countryCode = (isoCode > 0) ? isoCode.ToString() : string.Empty;

                        logger.Debug("DefaultCountryRule : iso=" + iso + " code=" + isoCode.ToString() +
                                " dc=" + countryCode);
                    }
                    else
                    {
                        countryCode = IsoUtilities.DesktopCountryCode;
                        logger.Debug("DefaultCountryRule : using desktop locale dc=" + countryCode);
                    }
                    defaultCountryRule = new CountryRule(countryCode);
                }
                return defaultCountryRule;
            }
        }

        public List<IPatternMatchingRule> CustomPatternMatchingRules
        {
            get
            {
                return OfficeConfiguration.Instance.CustomPatternMatchingRules;
            }
        }

        public List<IRangeMatchingRule> CustomRangeMatchingRules
        {
            get
            {
                return OfficeConfiguration.Instance.CustomRangeMatchingRules;
            }
        }

        public string CustomPasscodeTokens
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion ILocale Members

        /// <summary>
        /// Debug text; if building the rule throws, the parts already appended are returned.
        /// </summary>
        public override string ToString()
        {
            string rc = string.Empty;
            try
            {
                rc += "LocaleId = " + localeId + ":";
                rc += "Locale = " + GetLocaleInfo(localeId) + ":";
                rc += DefaultCountryRule.ToString();
            }
            catch
            {
            }
            return rc;
        }
    }
}
