/*
 * Checks regex matches found in text and keeps the ones that are phone numbers, emails, passcodes
 * or custom entries; for each it builds a dialable call element and the span to mark. FindElements
 * runs the MatchPattern from MatchingProperties over the text, wraps each match and calls
 * ValidElement. ValidElement picks the kind of match and runs the enabled format tests.
 * BuildCallElement then turns the digits into "+" plus a country code plus the number, using
 * CountryRule. When braces don't balance, ValidElement matches a trimmed substring again. Retries
 * swap the shared match field, and every group property reads whichever match is current.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace VALTETIA.Common
{
    public class MatchedElement
    {
        private MatchingProperties matchingProperties;
        private Match match;

        /// <summary>
        /// Private, so instances come only from FindElements, which pairs each regex match with the
        /// properties that produced it.
        /// </summary>
        private MatchedElement(Match match, MatchingProperties properties)
        {
            this.match = match;
            matchingProperties = properties;
        }

        /// <summary>
        /// Expands a "${name}" substitution against the current match; a group that took no part
        /// gives "". If the pattern defines no group of that name, Result leaves the token as
        /// literal text. On an email match every number group reads as empty.
        /// </summary>
        private string GetNumberMatchGroup(string group)
        {
            string result = "";
            try {
                if (!Email)
                    result = match.Result(group);
            }
            catch (Exception e) { }
            return result;
        }

        /// <summary>
        /// Strips leading dots, dashes and whitespace, e.g. " -555 1234" becomes "555 1234".
        /// SetMatchData and the retries use the length difference to find where the digits start.
        /// </summary>
        private static string CleanNumber(string src)
        {
            string result = src;
            try
            {
                result = Regex.Replace(src, @"^[\.\-\s]+", "");
            }
            catch (Exception e) { }
            return result;
        }

        private string HeadResult { get { return GetNumberMatchGroup("${head}"); } }
        private string CountryResult { get { return GetNumberMatchGroup("${country}"); } }
        private string CodeResult { get { return GetNumberMatchGroup("${code}"); } }
        private string Seperator { get { return GetNumberMatchGroup("${seperator}"); } }
        private string BodyResult { get { return GetNumberMatchGroup("${body}"); } }
        private string TailResult { get { return GetNumberMatchGroup("${tail}"); } }
        private string PasscodeResult { get { return GetNumberMatchGroup("${passcode}"); } }
        /// <summary>
        /// Unlike the number groups this isn't blanked for emails, because the Email property
        /// itself is decided from it.
        /// </summary>
        private string EmailResult
        {
            get
            {
                string result = "";
                try
                {
                    result = match.Result("${email}");
                }
                catch (Exception e) { }
                return result;
            }
        }

        /// <summary>
        /// Span of the marked text within the searched string, set by SetMatchData or, after a
        /// brace repair, directly from the computed offsets.
        /// </summary>
        public int Index { get; private set; }
        public int Length { get; private set; }
        /// <summary>
        /// Must run while match holds the match whose span is wanted, since every group property
        /// reads the current match.
        /// </summary>
        private void SetMatchData()
        {
            if (CustomMatch)
            {
                Group customGroup = match.Groups[MatchingPatterns.CustomGroupName];
                Length = customGroup.Length;
                Index = customGroup.Index;
            }
            else if (!Email && !Passcode)
            {
                // Example: match "tel: -555 1234" with head "tel:" gives numberOffset = 4 + 2 = 6,
                // so Index moves past the head and " -".
                string matchResult = this.match.ToString().Substring(HeadResult.Length);
                int numberOffset = HeadResult.Length + (matchResult.Length - CleanNumber(matchResult).Length);
                Index = match.Index + numberOffset;
                // Continuing the example with no tail: Length = 14 - (0 + 6) = 8, which covers
                // "555 1234".
                Length = match.Length - (TailResult.Length + numberOffset);
            }
            else
            {
                // Emails and passcodes keep their inner punctuation, so only the head and tail are
                // cut off.
                Length = match.Length - (HeadResult.Length + TailResult.Length);
                Index = match.Index + HeadResult.Length;
            }
        }

        /// <summary>
        /// Stays null until validation succeeds; ToString reports validity from this.
        /// </summary>
        public string CallElement { get; private set; }

        /// <summary>
        /// Appends the passcode after a comma; FindElements calls it once on each kept element.
        /// </summary>
        public void SetPasscode(string passcode)
        {
            CallElement += "," + passcode;
        }

        #region IS_ELEMENT_VALID

        /// <summary>
        /// True only when email search is enabled and the email group captured text; it comes ahead
        /// of the number tests in ValidElement.
        /// </summary>
        private bool Email { get { return (this.matchingProperties.SearchForEmail && this.EmailResult.Length > 0); } }
        protected bool Passcode { get { return (this.matchingProperties.SearchForPasscode && !String.IsNullOrEmpty(this.PasscodeResult)); } }

        private bool TestIpAddress()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.IpAddress])
            {
                string ipAddressPattern = @"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
                if (String.IsNullOrEmpty(this.CountryResult) &&
                    String.IsNullOrEmpty(this.CodeResult) &&
                    (new Regex(ipAddressPattern)).Match(this.BodyResult).Success)
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Rejects numbers that use both '-' and '.', e.g. "555-123.4567", while "555-123-4567"
        /// passes.
        /// </summary>
        private bool TestMixedSeparators()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.MixedSeparators])
            {
                string units = this.CountryResult + this.Seperator + this.CodeResult + this.BodyResult;
                result = (!units.Contains("-") || !units.Contains("."));
            }
            return result;
        }
        private bool TestRepeatingSeparators()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.RepeatingSeparators])
            {
                // Whitespace is removed first, so "555 - -1234" becomes "555--1234" and is caught
                // as a repeated separator, as is "555.-1234".
                string sUnitsMatch = Regex.Replace(this.CountryResult + this.Seperator + this.CodeResult + this.BodyResult, @"\s+", "");
                Regex ptrnSepRepeat = new Regex(@"[\.\-]{2}");//-or. repeatability
                result = !(ptrnSepRepeat.Match(sUnitsMatch).Success);
            }
            return result;
        }
        /// <summary>
        /// Rejects a timestamp read as a number: no country or code group, a ":" tail, and a body
        /// of a 10-character part and a 2-character part that TryParse, under the current culture,
        /// accepts as a date-time once ":00" is appended.
        /// </summary>
        private bool TestDateFormat()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.DateFormat] &&
                this.TailResult.Equals(":") &&
                String.IsNullOrEmpty(this.CountryResult) &&
                String.IsNullOrEmpty(this.CodeResult))
            {
                string[] parts = this.BodyResult.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                DateTime timestamp;
                if (parts.Length == 2 &&
                    parts[0].Length == 10 &&
                    parts[1].Length == 2 &&
                    DateTime.TryParse(this.BodyResult + ":00", out timestamp))
                {
                    result = false;
                }
            }
            return result;
        }
        private bool TestMinimumDigits()
        {
            bool result = true;
            // Digits are counted over the country, code and body groups only; head, tail and
            // separator don't count toward MinDigits.
            if (this.matchingProperties[MatchingProperties.ValidationTest.MinimumDigits])
            {
                string digits = Regex.Replace(this.CountryResult + this.CodeResult + this.BodyResult, @"[^\d]", String.Empty);
                result = digits.Length >= this.matchingProperties.MinDigits;
            }
            return result;
        }
        /// <summary>
        /// After trimming, the text must keep at least one non-digit, so a bare run such as
        /// "5551234" fails and "555 1234" passes.
        /// </summary>
        private bool TestPhoneFormat()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.PhoneFormat])
            {
                string seperator = this.CountryResult + this.Seperator + this.CodeResult + this.BodyResult;
                seperator = seperator.Trim();
                seperator = Regex.Replace(seperator, @"[\d]", string.Empty);
                result = seperator.Length > 0;
            }
            return result;
        }
        /// <summary>
        /// An unbalanced body fails, except when the body opens with ')' after a country group,
        /// e.g. a country written as "(+44": then the braces are counted over the whole match.
        /// </summary>
        private bool TestMatchedBraces()
        {
            bool result = true;
            if (this.matchingProperties[MatchingProperties.ValidationTest.MatchedBraces] &&
                MismatchedBraces(this.BodyResult))
            {
                if (this.BodyResult.StartsWith(")") && !String.IsNullOrEmpty(this.CountryResult))
                {
                    result = !(MismatchedBraces(this.match.ToString()));
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Counts depth and stops as soon as it drops below zero or goes past one, so ")(" and
        /// "((1))" both count as mismatched; null or empty counts as balanced.
        /// </summary>
        private static bool MismatchedBraces(string s)
        {
            int iBraces = 0;
            if (!String.IsNullOrEmpty(s))
            {
                foreach (Char ch in s)
                {
                    if (ch == '(')
                    {
                        ++iBraces;
                    }
                    else if (ch == ')')
                    {
                        --iBraces;
                    }
                    if (iBraces <= -1 || iBraces > 1)
                    {
                        break;
                    }
                }
            }
            return (iBraces != 0);
        }
        /// <summary>
        /// Groups[name] yields a failed, empty group when the pattern has no group of that name, so
        /// CustomMatch is then false.
        /// </summary>
        private string CustomMatchResult
        {
            get
            {
                return match.Groups[MatchingPatterns.CustomGroupName].Value;
            }
        }
        private bool CustomMatch { get { return !String.IsNullOrEmpty(this.CustomMatchResult); } }

        /// <summary>
        /// Only numbers as long as RangeFrom can match. For digit strings of equal length the
        /// string order is the numeric order, e.g. "1234" falls within "1000" to "1999" and "12345"
        /// never matches.
        /// </summary>
        private static bool CheckRange(string number, IRangeMatchingRule range)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(number) && number.Length == range.RangeFrom.Length)
            {
                result = (range.RangeFrom.CompareTo(number) <= 0 && range.RangeTo.CompareTo(number) >= 0);
            }
            return result;
        }

        /// <summary>
        /// The rule must define a "special" group that captured at least one digit; if it has none,
        /// Result returns the literal "${special}" and the check fails.
        /// </summary>
        private static bool SpecialMatch(string num, string rule)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(num) && !String.IsNullOrEmpty(rule))
            {
                Regex regex = new Regex(rule);
                Match match = regex.Match(num);
                if (match.Success)
                {
                    string special = match.Result("${special}");
                    string cleanedNum = Regex.Replace(special, @"[^\d]", String.Empty);
                    result = !special.Equals("${special}") && cleanedNum.Length > 0;
                }
            }
            return result;
        }

        private bool BuildCallElement(bool initialCheck)
        {
            const string nonDigitPattern = @"[^\d]";
            const string northAmericaPattern = @"^1";
            bool result = false;
            // Only the digits of the country, code and body groups make up the number; the later
            // branches may change this value.
            string allDigits = Regex.Replace(this.CountryResult + this.CodeResult + this.BodyResult, nonDigitPattern, String.Empty);

            string countryCode = String.Empty;
            bool zeroConfigCountryConversion = false;
            // Without a country group, four cases are tried in order: the default rule's dialling
            // prefix, its special pattern, a leading 1, and finally the default country code.
            if (this.CountryResult.Length <= 0)
            {
                if (this.matchingProperties.Locale.DefaultCountryRule.Valid &&
                    (new Regex("^" + this.matchingProperties.Locale.DefaultCountryRule.Prefix)).Match(allDigits).Success)
                {
                    allDigits = Regex.Replace(allDigits, "^" + this.matchingProperties.Locale.DefaultCountryRule.Prefix, String.Empty);
                    // Up to three digits after the prefix are passed to CountryRule; the rule's
                    // Code, not these three digits, sets how many leading digits are skipped at
                    // the rule match.
                    countryCode = (allDigits.Length > 3) ? allDigits.Remove(3) : allDigits;
                }
                else if (this.matchingProperties.Locale.DefaultCountryRule.Valid &&
                    SpecialMatch(allDigits, this.matchingProperties.Locale.DefaultCountryRule.Rule))
                {
                    countryCode = this.matchingProperties.Locale.DefaultCountryRule.Code;
                    allDigits = countryCode + allDigits;
                }
                else if ((new Regex(northAmericaPattern)).Match(allDigits).Success)
                {
                    countryCode = "1";
                }
                else
                {
                    zeroConfigCountryConversion = true;
                    if (this.matchingProperties.Locale.DefaultCountryRule.Valid)
                    {
                        countryCode = this.matchingProperties.Locale.DefaultCountryRule.Code;
                        allDigits = countryCode + allDigits;
                    }
                }
            }
            else if (this.CountryResult == "+1" && Regex.Replace(this.CodeResult, nonDigitPattern, String.Empty) == "1")
            {
                allDigits = Regex.Replace(this.CountryResult + this.BodyResult, nonDigitPattern, String.Empty);
                countryCode = this.CountryResult;
            }
            else
            {
                countryCode = this.CountryResult;
            }

            CountryRule countryRule = new CountryRule(countryCode);
            Match callerFormatMatch = null;
            // The rule's pattern is matched against the digits after its country code; the match
            // is captured within the condition.
            if (countryRule.Valid && (callerFormatMatch = (new Regex(countryRule.Rule)).Match(allDigits.Substring(countryRule.Code.Length))).Success)
            {
                string local = callerFormatMatch.Result("${local}");
                string cleanedLocal = Regex.Replace(local, nonDigitPattern, String.Empty);
                // In the default-country case, a defined "local" group that captured no digits
                // means the number lacks the local form, so it is rejected.
                if (zeroConfigCountryConversion && !local.Equals("${local}") && cleanedLocal.Length <= 0)
                {
                    result = false;
                }
                else
                {
                    // As many leading digits as the local group holds are dropped. Example: code
                    // "44" and digits "4402012345678", with local capturing "0", give
                    // "+442012345678".
                    this.CallElement = "+" + countryRule.Code + allDigits.Substring(countryRule.Code.Length).Substring(cleanedLocal.Length);
                    result = true;
                }
            }
            
            if (!result)
            {
                // The fallbacks run only on the first pass. The retries below call back with
                // false, so the recursion stops after one level.
                if (initialCheck)
                {
                    // This recomputes the digits, since the branches above may have stripped a
                    // prefix or added a country code.
                    allDigits = Regex.Replace(this.CountryResult + this.CodeResult + this.BodyResult, nonDigitPattern, String.Empty);
                    if (String.IsNullOrEmpty(this.CountryResult) || !this.CountryResult.StartsWith("+"))
                    {
                        // Custom ranges apply only when the number carries no '+' country. The
                        // first matching range wins, and its call element is the raw digits
                        // without '+'.
                        foreach (IRangeMatchingRule range in this.matchingProperties.Locale.CustomRangeMatchingRules)
                        {
                            if (CheckRange(allDigits, range))
                            {
                                this.CallElement = allDigits;
                                result = true;
                                break;
                            }
                        }
                    }
                    if (!result && zeroConfigCountryConversion && String.IsNullOrEmpty(this.CodeResult) && String.IsNullOrEmpty(this.CountryResult) && !String.IsNullOrEmpty(this.BodyResult))
                    {
                        string cleanedBody = Regex.Replace(this.BodyResult, nonDigitPattern, String.Empty);
                        // The body is tried as an international number: at least seven digits, no
                        // leading 0, and "+" put in front before it is matched again with the main
                        // pattern.
                        if (!String.IsNullOrEmpty(cleanedBody) && cleanedBody.Length >= 7 && !((new Regex("^0")).Match(cleanedBody)).Success)
                        {
                            Match newTry = Regex.Match("+" + MatchedElement.CleanNumber(this.BodyResult), this.matchingProperties.MatchPattern);
                            if (newTry.Success)
                            {
                                // The match is swapped so that the group properties read the
                                // retry, then restored so that SetMatchData in ValidElement
                                // measures the original text.
                                Match current = this.match;
                                this.match = newTry;
                                result = BuildCallElement(false);
                                this.match = current;
                            }
                        }
                    }
                    if (!result && zeroConfigCountryConversion && !String.IsNullOrEmpty(this.CodeResult) && String.IsNullOrEmpty(this.CountryResult) && !String.IsNullOrEmpty(this.BodyResult))
                    {
                        string cleanedCode = Regex.Replace(this.CodeResult, nonDigitPattern, String.Empty);
                        CountryRule countryRuleCode = new CountryRule(cleanedCode);
                        // The code group must be exactly a country code as CountryRule reads it,
                        // and not merely start with one, before "+" + code + body is tried.
                        if (countryRuleCode.Valid && cleanedCode.Equals(countryRuleCode.Code))
                        {
                            string toBeTested = Regex.Replace(cleanedCode + this.BodyResult, nonDigitPattern, String.Empty);
                            if (!String.IsNullOrEmpty(toBeTested) && toBeTested.Length >= 7 && !((new Regex("^0")).Match(toBeTested)).Success)
                            {
                                Match newTry = Regex.Match("+" + cleanedCode + MatchedElement.CleanNumber(this.BodyResult), this.matchingProperties.MatchPattern);
                                if (newTry.Success)
                                {
                                    Match current = this.match;
                                    this.match = newTry;
                                    result = BuildCallElement(false);
                                    this.match = current;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Priority is passcode, then email, then custom group, then a phone number. The tests
        /// short-circuit, so the first failing one stops the checks.
        /// </summary>
        private bool ValidElement(bool initialCheck)
        {
            bool result = false;
            if (this.Passcode)
            {
                this.CallElement = PasscodeResult.Replace(" ", "");
                SetMatchData();
                result = true;
            }
            else if (this.Email)
            {
                this.CallElement = this.EmailResult;
                SetMatchData();
                result = true;
            }
            else if (this.CustomMatch)
            {
                this.CallElement = this.CustomMatchResult;
                SetMatchData();
                result = true;
            }
            else if (this.TestPhoneFormat() &&
                    this.TestMinimumDigits() &&
                    this.TestIpAddress() &&
                    this.TestMixedSeparators() &&
                    this.TestRepeatingSeparators() &&
                    this.TestDateFormat())
            {
                if (this.TestMatchedBraces())
                {
                    if (this.BuildCallElement(initialCheck))
                    {
                        SetMatchData();
                        result = true;
                    }
                }
                else
                {
                    // Brace repair: the match is split at '(' to judge where the unbalanced brace
                    // sits.
                    string[] braceTokens = match.ToString().Split(new[] { '(' });
                    if (braceTokens.Length > 1)
                    {
                        int nonHeadTokenIndex = 0;
                        int emptyCharScanLength = 0;
                        // Leading tokens that are blank are skipped; the length counts each one
                        // plus the '(' after it. For "( 555 1234" this gives a length of 1.
                        for (nonHeadTokenIndex = 0; nonHeadTokenIndex < braceTokens.Length && String.IsNullOrEmpty(braceTokens[nonHeadTokenIndex].Trim()); nonHeadTokenIndex++)
                        {
                            emptyCharScanLength += 1 + braceTokens[nonHeadTokenIndex].Length;
                        }
                        string possibleClosingTail = braceTokens[braceTokens.Length - 1];
                        // Only the last token is non-blank and it has no ')', so an unclosed '('
                        // comes before the number. The text up to it and the tail are cut off, and
                        // the rest is matched again.
                        if (nonHeadTokenIndex == braceTokens.Length - 1 && !(possibleClosingTail.Contains(")")))
                        {
                            string matched = match.ToString().Substring(0, match.ToString().Length - TailResult.Length);
                            int index = emptyCharScanLength;
                            matched = matched.Substring(index);
                            // Continuing "( 555 1234": the leading space adds 1, so the number
                            // starts 2 characters into the match and is 8 long.
                            index += matched.Length - matched.TrimStart().Length;
                            matched = matched.TrimStart();
                            int idx = match.Index + index;
                            int length = matched.Length;
                            // From here the element's match is the match of the substring, whose
                            // Index is relative to that substring. That is why Index and Length
                            // come from idx and length rather than SetMatchData.
                            match = Regex.Match(matched, this.matchingProperties.MatchPattern);
                            if (match.Success)
                            {
                                if (this.TestMatchedBraces())
                                {
                                    if (BuildCallElement(true))
                                    {
                                        result = true;
                                        Length = length;
                                        Index = idx;
                                    }
                                }
                            }
                        }
                        else if (!possibleClosingTail.Contains(")"))
                        {
                            string matchString = match.ToString().Remove(match.ToString().LastIndexOf('('));
                            Match partialMatch = Regex.Match(matchString, matchingProperties.MatchPattern);
                            if (partialMatch.Success)
                            {
                                Match origMatch = match;
                                match = partialMatch;
                                if (this.TestMatchedBraces())
                                {
                                    if (BuildCallElement(true))
                                    {
                                        SetMatchData();
                                        int savedLength = Length;
                                        int savedIndex = Index;
                                        match = origMatch;
                                        SetMatchData();
                                        Length = savedLength;
                                        string headtail = match.ToString().Substring(HeadResult.Length);
                                        int numberOffset = HeadResult.Length + (headtail.Length - CleanNumber(headtail).Length);
                                        // The second SetMatchData gave the original Index plus
                                        // numberOffset. Subtracting that offset and adding
                                        // savedIndex leaves the original start plus the position
                                        // of the number within the partial text. The partial's
                                        // Length is kept.
                                        Index = Index + savedIndex - numberOffset;
                                        result = true;
                                    }
                                }
                            }
                        }
                        else if (String.IsNullOrEmpty(braceTokens[0].Trim()) && (match.ToString().LastIndexOf(')') == match.ToString().Length - 1))
                        {
                            string matched = match.ToString().Remove(match.ToString().LastIndexOf(')'));
                            int index = matched.IndexOf('(') + 1;
                            matched = matched.Substring(index);
                            int idx = match.Index + index;
                            int length = matched.Length;
                            match = Regex.Match(matched, this.matchingProperties.MatchPattern);
                            if (match.Success)
                            {
                                if (this.TestMatchedBraces())
                                {
                                    if (BuildCallElement(true))
                                    {
                                        result = true;
                                        Length = length;
                                        Index = idx;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion IS_ELEMENT_VALID

        public override string ToString()
        {
            return "Element =" + match.ToString() + 
                "\nMatch index =" + match.Index + 
                "\nMatch length =" + match.Length + 
                "\nIndex =" + this.Index +
                "\nLength =" + this.Length +
                // Only a validated element holds a call element; validating again would overwrite
                // it and the span.
                "\nValid = " + (this.CallElement != null).ToString() +   "\n" +

                (Email ? ("Email =" + EmailResult) : ("Head =" + HeadResult + 
                "\nHead Length  =" + HeadResult.Length + 
                "\nTail =" + TailResult + 
                "\nTail Length =" + TailResult.Length +
                "\n" + 
                (CustomMatch ? ("Custom = " + this.CustomMatchResult) :
                ("Country =" + CountryResult +
                "\nSeperator =" + Seperator +
                "\nCode =" + CodeResult +
                "\nBody =" + BodyResult +
                "\nLocale = " + matchingProperties.Locale.DefaultCountryRule.ToString() + "\n"))));
        }

        #region STATIC_MEMBERS

        /// <summary>
        /// Throws on null properties. Blank text gives an empty list. Regex.Matches yields
        /// non-overlapping matches, and each one is validated on its own.
        /// </summary>
        public static List<MatchedElement> FindElements(string searchText, MatchingProperties properties)
        {
            List<MatchedElement> elements = new List<MatchedElement>();
            if (properties == null)
                throw new ArgumentNullException("properties");
            if (!String.IsNullOrEmpty(searchText) && !String.IsNullOrEmpty(searchText.Trim()))
            {
                string passcode = String.Empty;
                foreach (Match m in Regex.Matches(searchText, properties.MatchPattern))
                {
                    MatchedElement me = new MatchedElement(m, properties);
                    if (me.ValidElement(true))
                    {
                        // Passcodes are kept out of the list. Only the first one found is kept,
                        // and it is added to every number afterwards, including numbers that came
                        // before it in the text.
                        if (me.Passcode)
                        {
                            if (String.IsNullOrEmpty(passcode))
                                passcode = me.CallElement;
                        }
                        else
                        {
                            elements.Add(me);
                        }
                    }
                }
                if ((elements.Count > 0) && (!String.IsNullOrEmpty(passcode)))
                {
                    foreach (MatchedElement el in elements)
                    {
                        el.SetPasscode(passcode);
                    }
                }
            }
            return elements;
        }

        #endregion STATIC_MEMBERS
    }
}
