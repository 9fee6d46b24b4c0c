/*
 * Builds the manifest resource names of the data files embedded in this assembly by putting each
 * file name into one template, e.g. "VALTETIA.Common.Data.CountryNames.txt", for readers to open
 * with GetManifestResourceStream.
 */
using System;

namespace VALTETIA.Common
{
    static class DataFiles
    {
        private const string DataFileName = "VALTETIA.Common.Data.{0}";

        internal static readonly string CountryNames = String.Format(DataFileName, "CountryNames.txt");
        internal static readonly string CountryRules = String.Format(DataFileName, "CountryRules.dat");
        internal static readonly string UrlData = String.Format(DataFileName, "UrlData.dat");
        internal static readonly string IpData = String.Format(DataFileName, "IpData.dat");
        internal static readonly string Iso3Data = String.Format(DataFileName, "Iso3Codes.dat");
    }
}
