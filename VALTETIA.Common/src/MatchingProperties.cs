/*
 * Gathers the settings used to search text for phone numbers, and optionally for email addresses
 * and pass codes: a combined regex, a minimum digit count and a bit set of validation tests. The
 * constructors chain down to the last one. It builds MatchPattern from the shared MatchingPatterns
 * pieces and the locale's custom pattern rules, and takes the minimum digit count from its range
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALTETIA.Languages;

namespace VALTETIA.Common
{
    public class MatchingProperties
    {
        /// <summary>
        /// Reads and writes bits of one mask. For a value with several bits, get is true only when
        /// all of them are set, and setting false clears all of them. Strict shares PhoneFormat's
        /// bit, so changing one changes the other.
        /// </summary>
        public bool this[ValidationTest test]
        {
            get { return ((_validationTests & (UInt32)test) == (UInt32)test); }
            set
            {
                if (value)
                {
                    _validationTests |= (UInt32)test;
                }
                else
                {
                    _validationTests &= ~(UInt32)test;
                }
            }
        }

        public bool SearchForEmail { get; private set; }
        public bool SearchForPasscode { get; private set; }

        public String MatchPattern { get; private set; }

        public ILocale Locale { get; private set; }

        public Int32 MinDigits { get; private set; }

        /// <summary>
        /// 0x7F sets the seven tests from PhoneFormat through DateFormat and leaves
        /// allowPostalCodes off.
        /// </summary>
        private UInt32 _validationTests = 0x7F;

        #region Constructor
        public MatchingProperties(ILocale locale) : this(locale, false, false) { }

        /// <summary>
        /// Pass-code tokens are built from the locale's custom tokens only when pass-code search is
        /// asked for.
        /// </summary>
        public MatchingProperties(ILocale locale, Boolean email, Boolean passcode)
            : this(locale, email, passcode, passcode ? ConferencePasscode.PasscodeTokenForRegex(locale.CustomPasscodeTokens) : String.Empty)
        {
        }

        public MatchingProperties(ILocale locale, Boolean email, Boolean passcode, String passcodeTokens)
        {
            this.SearchForEmail = email;
            // Pass-code search stays off when no tokens are supplied, even if it was requested.
            this.SearchForPasscode = passcode && !String.IsNullOrEmpty(passcodeTokens);
            this.Locale = locale;

            // The number alternative has the form Head(?:custom|number tail). The email and
            // pass-code alternatives are appended after it, each joined with |.
            this.MatchPattern =
                MatchingPatterns.HeadPattern + "(?:" + BuildCustomMatchingPattern(locale.CustomPatternMatchingRules) + MatchingPatterns.NumberMatchPattern + MatchingPatterns.TailPattern + ")";

            if (SearchForEmail)
            {
                this.MatchPattern += @"|" + MatchingPatterns.EmailMatchPattern;
            }

            if (SearchForPasscode)
            {
                this.MatchPattern += @"|" + MatchingPatterns.PasscodeHeadPattern + passcodeTokens + MatchingPatterns.PasscodeTailPattern;
            }

            this.MinDigits = DefaultMinDigits;
            // MinDigits is the shortest RangeFrom among the custom ranges, capped at 6: ranges
            // starting at 1234 and 12345678 give 4.
            foreach (IRangeMatchingRule range in locale.CustomRangeMatchingRules)
            {
                if (range.RangeFrom.Length < this.MinDigits)
                {
                    this.MinDigits = range.RangeFrom.Length;
                }
            }
        }
        #endregion

        public enum ValidationTest
        {
            PhoneFormat = 1 << 0,
            MinimumDigits = 1 << 1,
            IpAddress = 1 << 2,
            MixedSeparators = 1 << 3,
            RepeatingSeparators = 1 << 4,
            MatchedBraces = 1 << 5,
            DateFormat = 1 << 6,
            // The phone format test under the name the Outlook add-in uses: turned off, a bare run
            // of digits from a contact's number field still matches.
            Strict = PhoneFormat,
            // Off by default (outside 0x7F): short digit runs such as postal codes stay rejected
            // by MinimumDigits unless a caller allows them.
            allowPostalCodes = 1 << 7
        }

        private const Int32 DefaultMinDigits = 6;

        /// <summary>
        /// Joins the rules with | inside CustomMatchPatternFormat and appends a trailing |, so the
        /// result becomes an alternative placed before the number pattern. An empty rule list gives
        /// an empty string, leaving only the number pattern.
        /// </summary>
        public static String BuildCustomMatchingPattern(List<IPatternMatchingRule> patterns)
        {
            String output = String.Empty;

            String combined = String.Join("|",
                patterns.ConvertAll<String>(p => p.Rule).ToArray<String>());

            if (!String.IsNullOrEmpty(combined))
            {
                output = String.Format(MatchingPatterns.CustomMatchPatternFormat, combined) + @"|";
            }

            return output;
        }
    }
}
