/*
 * Looks up a country's calling code from its ISO code and uses it to build a locale with no custom
 * pattern, range or passcode rules. It then runs MatchedElement.FindElements over the given text.
 * Each hit is printed with its start index, its length, the substring it covers and its
 * CallElement. Fewer than two arguments returns 2.
 */
using System;
using System.Collections.Generic;
using VALTETIA.Common;

// Plays an add-in: finds the numbers, e-mails and passcodes in a line of text for a country.
// Usage: mono FindNumbers.exe <iso code, e.g. gb> "<text>"
class FindNumbers
{
    class Locale : ILocale
    {
        /// <summary>
        /// The default country rule is built from the ISO code's calling code, turned into a
        /// string.
        /// </summary>
        public Locale(string iso) { DefaultCountryRule = new CountryRule(IsoUtilities.IsoToCallingCode(iso).ToString()); }
        public CountryRule DefaultCountryRule { get; private set; }
        /// <summary>
        /// Each read returns a new empty list, so only the default country rule takes part in
        /// matching.
        /// </summary>
        public List<IPatternMatchingRule> CustomPatternMatchingRules { get { return new List<IPatternMatchingRule>(); } }
        public List<IRangeMatchingRule> CustomRangeMatchingRules { get { return new List<IRangeMatchingRule>(); } }
        public string CustomPasscodeTokens { get { return string.Empty; } }
    }

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: FindNumbers <iso> \"<text>\"");
            return 2;
        }
        // The code is lowercased both here and for the country-name lookup on the next line.
        Locale locale = new Locale(args[0].ToLower());
        Console.WriteLine("{0} ({1}): {2}", CountryNames.Instance.IsoToName(args[0].ToLower()), locale.DefaultCountryRule.Code, args[1]);
        List<MatchedElement> found = MatchedElement.FindElements(args[1], new MatchingProperties(locale, true, true));
        foreach (MatchedElement e in found)
        {
            // Index and Length are positions in args[1], so Substring shows the exact matched
            // text.
            Console.WriteLine("  [{0},{1}] \"{2}\" -> {3}", e.Index, e.Length, args[1].Substring(e.Index, e.Length), e.CallElement);
        }
        if (found.Count == 0)
        {
            Console.WriteLine("  no number found");
        }
        return 0;
    }
}
