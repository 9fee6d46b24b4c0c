/*
 * Looks up the dialing prefix and rule for the country code at the start of a phone number, using
 * an embedded binary resource. Code, Prefix and Rule throw unless the lookup succeeded, which
 * Valid reports.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VALTETIA.Common
{
    public class CountryRule
    {
        private string code = String.Empty;
        private string rule = String.Empty;
        private string prefix = String.Empty;
        private bool valid;

        public string Code
        {
            get
            {
                ValidObject();
                return code;
            }
        }

        public string Rule
        {
            get
            {
                ValidObject();
                return rule;
            }
        }
        public string Prefix
        {
            get
            {
                ValidObject();
                return prefix;
            }
        }

        public bool Valid
        {
            get
            {
                return valid;
            }
        }

        private void ValidObject()
        {
            if (!valid)
            {
                throw new ArgumentException("Parameter is not valid: object not created with valid country.");
            }
        }

        public override string ToString()
        {
            if (!Valid)
            {
                return "Unknown";
            }
            return "Code: " + Code + " Prefix:" + Prefix + " Rule:" + Rule;
        }

        /// <summary>
        /// The resource begins with a table of 8-byte offsets indexed by the numeric value of the
        /// digits read so far. For "4420", it reads slot 4 at byte 32; if that offset is negative
        /// it reads slot 44 at byte 352, and so on until an offset is non-negative or the digits
        /// run out.
        /// </summary>
        public CountryRule(string country)
        {
            long offset = 0;
            BinaryReader reader = new BinaryReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(DataFiles.CountryRules));
            string search = string.Empty;

            if (!string.IsNullOrEmpty(country))
            {
                // Spaces, plus signs and other non-digits are removed before the walk.
                string cleaned = Regex.Replace(country, "[^\\d]", string.Empty);

                for (int i = 0; i < cleaned.Length; i++)
                {
                    char c = cleaned[i];
                    search += Int64.Parse(c.ToString()).ToString();

                    reader.BaseStream.Seek(Int64.Parse(search) * 8L, SeekOrigin.Begin);

                    offset = reader.ReadInt64();
                    if (offset >= 0)
                    {
                        break;
                    }
                }
            }
            // An offset of zero, or still negative after all digits, leaves the object invalid.
            if (offset > 0)
            {
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);

                // The record is a length-prefixed string in the form "prefix:rule".
                string read = reader.ReadString();

                if (!string.IsNullOrEmpty(read))
                {
                    char[] delimit = { ':' };
                    // Only the first colon splits the record, so the rule may itself contain
                    // colons.
                    string[] delimited = read.Split(delimit, 2);

                    string recordPrefix = delimited[0];
                    string recordRule = delimited[1];

                    if (!string.IsNullOrEmpty(recordPrefix) && !string.IsNullOrEmpty(recordRule))
                    {
                        rule = recordRule;
                        prefix = recordPrefix;
                        // Code is the digit string that found the record, for example "44".
                        code = search;
                        valid = true;
                    }
                }
            }
            reader.Close();
        }
    }
}
