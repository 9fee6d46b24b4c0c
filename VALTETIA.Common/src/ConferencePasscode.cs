/*
 * Builds the regex alternation of the words that introduce a conference pass code, and turns a
 * pass code into a dial string. The static constructor runs once and merges the localized
 * passcodeTokens string from every culture into DefaultPasscodeTokens. PasscodeTokenForRegex then
 * combines those defaults with a locale's custom tokens. NormalisePasscode keeps only the digits
 * of a pass code and puts them into a dial template.
 */
using System;
using System.Text.RegularExpressions;
using VALTETIA.Languages;
using log4net;
using System.Reflection;
using System.Collections;

namespace VALTETIA.Common
{
    public static class ConferencePasscode
    {
        #region Constants
        public const String ConferenceDialerPasscodeToken = "{passcode}";
        public const String ConferenceDialerDefaultNormalisation = "pp" + ConferenceDialerPasscodeToken + "#";
        public const String ConferenceDialerTokenSeparator = ",";

        private const String PasscodeTokensFormat = @"({0}{1})";

        private const String PasscodeTokenDelimiter = "|";
        private const String PasscodeTokenKey = "passcodeTokens";
        #endregion

        private static ILog logger = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private static String DefaultPasscodeTokens { get; set; }

        #region Constructor
        static ConferencePasscode()
        {
            ConferencePasscode.DefaultPasscodeTokens = ConferencePasscode.BuildConferencePasscodeTokenList(PasscodeTokenKey);
        }
        #endregion


        /// <summary>
        /// Splits each culture's string on | and keeps the first copy of each token, compared
        /// case-sensitively, so cultures giving passcode|pin and pin|code yield passcode|pin|code.
        /// Empty strings and empty pieces are skipped.
        /// </summary>
        public static String BuildConferencePasscodeTokenList(String key)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            ArrayList tokens = new ArrayList();

            foreach (String asString in LangUtils.GetStringFromAllCultures(key))
            {
                if (!String.IsNullOrEmpty(asString))
                {
                    String[] splitString = asString.Split(new String[] { ConferencePasscode.PasscodeTokenDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String token in splitString)
                    {
                        if (!tokens.Contains(token))
                        {
                            tokens.Add(token);
                        }
                    }
                }
            }

            return String.Join(ConferencePasscode.PasscodeTokenDelimiter, tokens.ToArray(typeof(String)) as String[]);
        }

        /// <summary>
        /// Custom tokens are regex-escaped and use commas as separators: defaults passcode|pin with
        /// custom tokens pass code,id give (passcode|pin|pass\ code|id). Default tokens go in
        /// unescaped, so any regex characters in them act as pattern syntax.
        /// </summary>
        public static String PasscodeTokenForRegex(String customTokens)
        {
            return String.Format(PasscodeTokensFormat,
                DefaultPasscodeTokens, String.IsNullOrEmpty(customTokens) ? String.Empty : @"|" + Regex.Escape(customTokens).Replace(ConferenceDialerTokenSeparator, PasscodeTokenDelimiter));
        }

        public static String NormalisePasscode(String passcode, String customnormalisation = null)
        {
            String normalised = String.Empty;

            if (!String.IsNullOrEmpty(passcode))
            {
                normalised = passcode;

                if (!String.IsNullOrEmpty(customnormalisation))
                {
                    // Every non-digit is removed before substitution: 123-456 78 with the template
                    // {passcode}## becomes 12345678##.
                    normalised = customnormalisation.Replace(ConferencePasscode.ConferenceDialerPasscodeToken, Regex.Replace(passcode, @"[^\d]", String.Empty));
                }
                else
                {
                    // With no template, the default one applies, so 123-456 78 becomes
                    // pp12345678#. A null or empty pass code gives an empty string on either path.
                    normalised = ConferencePasscode.ConferenceDialerDefaultNormalisation;
                    normalised = normalised.Replace(ConferencePasscode.ConferenceDialerPasscodeToken, Regex.Replace(passcode, @"[^\d]", String.Empty));
                }
            }

            return normalised;
        }
    }
}
