/*
 * Turns Outlook contact items and Exchange users into called parties with labelled phone numbers.
 * A static constructor builds, once, a table from lower-cased region display names to calling
 * codes. For each contact number, GetCountryCode looks up an address country in that table,
 * falling back to the desktop country code. Normalise then uses that code's country rule to reduce
 * the raw number to a single call element. Exchange user numbers are added as stored, without
 * normalisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using log4net;
using VALTETIA.Common;
using O = Microsoft.Office.Interop.Outlook;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OutlookAddinCommon.Properties;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Normalisation rules for contacts.
    /// </summary>
    public static class ContactNormaliser
    {
        #region Private fields
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keys are lower-cased RegionInfo display names and values are boxed short calling codes;
        /// the table is filled only by the static constructor and is only read afterwards.
        /// </summary>
        private static Hashtable countryCallingCodes;
        #endregion

        #region Constructor        
        /// <summary>
        /// Create the country calling code mapping.
        /// </summary>
        static ContactNormaliser()
        {
            countryCallingCodes = new Hashtable();
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                // Rebuilt from the name with user overrides off, so the region reflects the
                // culture's defaults, not the current user's settings. Cultures with a custom or
                // unassigned locale id have no region to build and are skipped.
                RegionInfo ri;
                try
                {
                    ri = new RegionInfo(new CultureInfo(ci.Name, false).LCID);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                String countryName = ri.DisplayName.ToLower();
                // Several specific cultures can share one region, so only the first culture seen
                // for a display name is stored and later ones are skipped rather than making Add
                // throw on a duplicate key.
                if (!countryCallingCodes.ContainsKey(countryName))
                {
                    // A result of -1 means the region has no known calling code, and such regions
                    // are left out of the table.
                    short code = IsoUtilities.IsoToCallingCode(ri.TwoLetterISORegionName.ToLower());
                    if (code != -1)
                    {
                        countryCallingCodes.Add(countryName, code);
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Matching ignores case by lower-casing both sides, but otherwise needs the exact
        /// RegionInfo display name text. Any other spelling, or a null or empty name, yields the
        /// desktop country code instead.
        /// </summary>
        private static String GetCountryCode(String countryName)
        {
            String result = IsoUtilities.DesktopCountryCode;
            if (!String.IsNullOrEmpty(countryName) && ContactNormaliser.countryCallingCodes.ContainsKey(countryName.ToLower()))
            {
                result = ContactNormaliser.countryCallingCodes[countryName.ToLower()].ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns the input untouched when it is null or empty. When the matcher finds zero or
        /// several elements, it also returns the original, untrimmed text, so only an unambiguous
        /// single match replaces the number.
        /// </summary>
        private static String Normalise(String number, String country)
        {
            String result = number;

            if (!String.IsNullOrEmpty(number))
            {
                CountryRule rule = new CountryRule(GetCountryCode(country));
                MatchingProperties matchingProperties = new MatchingProperties(new ContactLocale(rule), false, false);
                matchingProperties[MatchingProperties.ValidationTest.Strict] = false;
                String num = number.Trim();
                // International prefixes are rewritten as "+", for example "0044 20 7946 0000"
                // becomes "+44 20 7946 0000" and, where the country dials out with 011, "01144..."
                // becomes "+44...".
                if (num.StartsWith("00"))
                {
                    num = "+" + num.Remove(0, 2);
                }
                else if (num.StartsWith("011") && rule.Valid && rule.Prefix == "011")
                {
                    // The 011 rewrite happens only when the country rule is valid and its prefix
                    // is "011". In any other country, a leading "011" is left for the matcher as
                    // ordinary digits.
                    num = "+" + num.Remove(0, 3);
                }

                List<MatchedElement> elements = MatchedElement.FindElements(num, matchingProperties);
                if (elements.Count == 1)
                {
                    // The call element of the sole match becomes the stored number, so a number
                    // already in a form the matcher accepts also passes through this path.
                    result = elements[0].CallElement;
                }

                logger.Debug("Normalise(" + number + "," + country + ")=>" + result);
            }
            
            return result;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Converts an Outlook Contact Item into a called party.
        /// </summary>
        /// <param name="ci">An Outlook Contact Item.</param>
        /// <returns>An instance of called party representing the supplied contact item.</returns>
        public static CalledParty CalledParty(this O.ContactItem ci)
        {
            CalledParty result = null;

            if(ci != null)
            {
                String name = String.Empty;
                if (!String.IsNullOrEmpty(ci.FullName))
                {
                    name = ci.FullName;
                }
                if (!String.IsNullOrEmpty(ci.CompanyName))
                {
                    // With FullName X and CompanyName Y the name becomes "Y (X)". With only a
                    // company it is just "Y", and with neither it falls back to the
                    // unknown-contact text below.
                    String format = String.IsNullOrEmpty(name) ? "{0}" : "{1} ({0})";
                    name = String.Format(format, ci.CompanyName, name);
                }
                if (String.IsNullOrEmpty(name))
                {
                    name = Languages.Properties.Resources.UnknownContact;
                }
                // The first non-empty address country in the order business, home, mailing, other
                // is used. An empty result makes GetCountryCode fall back to the desktop country
                // code.
                String defaultCountry = !String.IsNullOrEmpty(ci.BusinessAddressCountry) ? ci.BusinessAddressCountry :
                    !String.IsNullOrEmpty(ci.HomeAddressCountry) ? ci.HomeAddressCountry :
                    !String.IsNullOrEmpty(ci.MailingAddressCountry) ? ci.MailingAddressCountry :
                    !String.IsNullOrEmpty(ci.OtherAddressCountry) ? ci.OtherAddressCountry : String.Empty; 

                // Assistant, business, second business and company main numbers use the business
                // country. Home, second home and mobile use the home country. Each falls back to
                // the default country when its own address has none.
                String businessCC = !String.IsNullOrEmpty(ci.BusinessAddressCountry) ? ci.BusinessAddressCountry : defaultCountry;
                String homeCC = !String.IsNullOrEmpty(ci.HomeAddressCountry) ? ci.HomeAddressCountry : defaultCountry;

                result = new CalledParty(name);
                // AddNumber is called for every phone field, including empty ones; Normalise hands
                // an empty or null value back unchanged.
                result.AddNumber(Languages.Properties.Resources.AssistantTnLabel, Normalise(ci.AssistantTelephoneNumber, businessCC));
                result.AddNumber(Languages.Properties.Resources.Business2TnLabel, Normalise(ci.Business2TelephoneNumber, businessCC));
                result.AddNumber(Languages.Properties.Resources.BusinessTnLabel, Normalise(ci.BusinessTelephoneNumber, businessCC));
                result.AddNumber(Languages.Properties.Resources.CompanyMainTnLabel, Normalise(ci.CompanyMainTelephoneNumber, businessCC));                
                result.AddNumber(Languages.Properties.Resources.Home2TnLabel, Normalise(ci.Home2TelephoneNumber, homeCC));
                result.AddNumber(Languages.Properties.Resources.HomeTnLabel, Normalise(ci.HomeTelephoneNumber, homeCC));
                result.AddNumber(Languages.Properties.Resources.MobileTnLabel, Normalise(ci.MobileTelephoneNumber, homeCC));
                result.AddNumber(Languages.Properties.Resources.CallbackTnLabel, Normalise(ci.CallbackTelephoneNumber, defaultCountry));
                result.AddNumber(Languages.Properties.Resources.CarTnLabel, Normalise(ci.CarTelephoneNumber, defaultCountry));
                result.AddNumber(Languages.Properties.Resources.OtherTnLabel, Normalise(ci.OtherTelephoneNumber, defaultCountry));
                result.AddNumber(Languages.Properties.Resources.PrimaryTnLabel, Normalise(ci.PrimaryTelephoneNumber, defaultCountry));
                result.AddNumber(Languages.Properties.Resources.RadioTnLabel, Normalise(ci.RadioTelephoneNumber, defaultCountry));
                result.AddNumber(Languages.Properties.Resources.TTYTDDTnLabel, Normalise(ci.TTYTDDTelephoneNumber, defaultCountry));
            }

            return result;
        }

        /// <summary>
        /// Converts an Exchange User into a called party.
        /// </summary>
        /// <param name="eu">An Exchange user object.</param>
        /// <returns>An instance of CalledParty that represents the supplied Exchange User.</returns>
        public static CalledParty CalledParty(this O.ExchangeUser eu)
        {
            CalledParty result = null;

            if(eu != null)
            {
                // Both numbers are taken exactly as Exchange stores them, with no country rule or
                // prefix rewriting applied.
                result = new CalledParty(eu.Name);
                result.AddNumber(Languages.Properties.Resources.BusinessTnLabel, eu.BusinessTelephoneNumber);
                result.AddNumber(Languages.Properties.Resources.MobileTnLabel, eu.MobileTelephoneNumber);
            }

            return result;
        }
        #endregion
    }
}
