using System;
using System.Collections.Generic;

namespace VALTETIA.Common
{
    /// <summary>
    /// []{CustomCustomRules/ILocale}
    /// 
    /// Interface to hides technical details implementing a locale class. The locale object
    /// shall be shared between various tasks in VALTETIA including: matching, masking and unmasking.
    /// 
    /// ILocale will act as a provider for:
    /// 
    /// DefaultCountryRule: This is the default telephone formatting rule to use in the matching,
    /// masking and unmasking processes.
    /// 
    /// CustomPatternMatchingRules: List of custom regular expression matching rules
    /// 
    /// CustomRangeMatchingRules: List of custom range matching rules.
    /// 
    /// CustomPasscodeTokens: String containing a list of custom passcode mask tokens
    /// </summary>
    public interface ILocale
    {
        /// <summary>
        /// Return a country rule as default country rule.
        /// </summary>
        VALTETIA.Common.CountryRule DefaultCountryRule { get; }

        /// <summary>
        /// Return a list of custom regular expression matching rules
        /// </summary>
        List<IPatternMatchingRule> CustomPatternMatchingRules { get; }

        /// <summary>
        /// Return a list of custom range matching rules
        /// </summary>
        List<IRangeMatchingRule> CustomRangeMatchingRules { get; }

        /// <summary>
        /// Return a string containing a list of custom passcode mask tokens
        /// </summary>
        string CustomPasscodeTokens { get; }
    }
}
