/*
 * Pairs an ISO code with a country name, and ordering compares only the lower-cased ISO codes, so
 * the name plays no part in sorting.
 */
namespace VALTETIA.Common
{
    public class CountryName : System.IComparable
    {
        public string Iso { get; private set; }
        public string Name { get; private set; }

        public CountryName(string iso, string name)
        {
            Iso = iso;
            Name = name;
        }

        public int CompareTo(object obj)
        {
            CountryName other = obj as CountryName;
            return string.Compare(Iso.ToLower(), other.Iso.ToLower());
        }
    }
}
