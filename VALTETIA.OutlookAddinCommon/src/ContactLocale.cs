/*
 * Gives locale lookups one required CountryRule, an always-empty passcode token string, and custom
 * range and pattern rule lists.
 */
using System;
using System.Collections.Generic;
using VALTETIA.Common;

namespace VALTETIA.OutlookAddinCommon
{
    public class ContactLocale : VALTETIA.Common.ILocale
    {
        /// <summary>
        /// A null rule throws at once, so DefaultCountryRule is never null on a built instance.
        /// </summary>
        public ContactLocale (CountryRule cr)
        {
            if (cr == null)
            {
                throw new ArgumentNullException("cr");
            }
            
            DefaultCountryRule = cr;
        }

        public CountryRule DefaultCountryRule
        {
            get;
            private set;
        }

        /// <summary>
        /// The rule lists are static, so every instance returns the same two lists, and a rule
        /// added through one instance is seen by all of them.
        /// </summary>
        static List<IRangeMatchingRule> customRangeMatchingRules = new List<IRangeMatchingRule>();
        public System.Collections.Generic.List<VALTETIA.Common.IRangeMatchingRule> CustomRangeMatchingRules
        {
            get { return customRangeMatchingRules; }
        }

        static List<IPatternMatchingRule> customPatternMatchingRules = new List<IPatternMatchingRule>();
        public System.Collections.Generic.List<VALTETIA.Common.IPatternMatchingRule> CustomPatternMatchingRules
        {
            get { return customPatternMatchingRules; }
        }

        public string CustomPasscodeTokens
        {
            get { return String.Empty; }
        }
    }
}
