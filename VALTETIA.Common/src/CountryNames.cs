/*
 * Loads the embedded country list of "code=name" lines once, when the type is first used, into a
 * sorted list shared through the static Instance. IsoToName then finds a name by two-letter code
 * with a binary search, and returns null for input that is empty, not two characters long or not
 * in the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALTETIA.Common;
using System.Reflection;

namespace VALTETIA.Common
{
    public class CountryNames
    {
        private CountryNames()
        {
            StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(DataFiles.CountryNames));
            countries = new List<CountryName>();
            while (!sr.EndOfStream)
            {
                string[] country = sr.ReadLine().Split('=');
                countries.Add(new CountryName(country[0], country[1]));
            }
            // Sorting must come before any BinarySearch, and both use CountryName's own ordering.
            // IsoToName searches with a probe that holds only the code and an empty name, so a
            // lookup succeeds only where that ordering ranks entries by their code.
            countries.Sort();
            sr.Close();
        }

        private List<CountryName> countries;
        public List<CountryName> Countries { get { return countries; } }

        static readonly CountryNames instance = new CountryNames();
        public static CountryNames Instance { get { return instance; } }

        public string IsoToName(string iso)
        {
            string name = null;
            if (!String.IsNullOrEmpty(iso) && iso.Length == 2){
                int i = countries.BinarySearch(new CountryName(iso, string.Empty));
                if (i >= 0)
                    name = countries[i].Name;
            }
            return name;
        }
    }
}
