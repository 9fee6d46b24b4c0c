/*
 * Supplies the number matcher with its locale: a country code, either given or taken from the
 * desktop country code, and a country rule built from it on first use. The custom pattern, range
 * and passcode rules are not held here but read from the shared office configuration on every
 * access.
 */
using System;
using System.Collections.Generic;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Locale for outlook. Pulls rules from configuration.
    /// </summary>
    public class OutlookLocale : ILocale
    {
        private CountryRule defaultCountryRule;

        /// <summary>
        /// Create an instance of OutlookLocale.
        /// </summary>
        public OutlookLocale() : this(IsoUtilities.DesktopCountryCode)
        {
        }

        /// <summary>
        /// Rejects a null or empty code; the parameterless constructor passes the desktop country
        /// code, so it throws in that case too.
        /// </summary>
        public OutlookLocale(String countryCode)
        {
            if (String.IsNullOrEmpty(countryCode))
            {
                throw new ArgumentNullException("countryCode");
            }

            this.CountryCode = countryCode;
        }

        #region ILocale Members
        public string CountryCode { get; private set; }
        public CountryRule DefaultCountryRule
        {
            get
            {
                // Built on first read and then cached. CountryCode is set only in the constructor,
                // so the cached rule always matches it.
                if (defaultCountryRule == null)
                {
                    defaultCountryRule = new CountryRule(CountryCode);
                }

                return defaultCountryRule;
            }
        }
        public List<IPatternMatchingRule> CustomPatternMatchingRules
        {
            // Returned straight from the configuration instance each time, so this locale keeps no
            // copy of its own.
            get { return OfficeConfiguration.Instance.CustomPatternMatchingRules; }
        }
        public List<IRangeMatchingRule> CustomRangeMatchingRules
        {
            get { return OfficeConfiguration.Instance.CustomRangeMatchingRules; }
        }
        public String CustomPasscodeTokens
        {
            get { return OfficeConfiguration.Instance.CustomPasscodeTokens; }
        }
        #endregion
    }
}
