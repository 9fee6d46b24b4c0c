/*
 * Looks up directory contacts with an HTTP GET and turns the XML reply into a directoryResponse.
 * DirectoryLookup calls DirectoryLookupXML, which gets a query string from
 * buildDirectoryLookupParams, adds it after the directory path and sends it to HostAddress.
 * ResponseFromXML from the base class then deserialises the reply text. buildDirectoryLookupParams
 * uses searchParameter to add '*' wildcards to name values, and a search by id takes priority over
 * a search by name.
 */
using System;
using System.Xml.Serialization;

namespace VALTETIA.CommsAIE
{
    public class AIEDirectoryHandler : AIEHandlerMain
    {
        /// <summary>
        /// Sets where searchParameter puts the '*' wildcards; IS leaves the text as given.
        /// </summary>
        public enum DirectorySearchCriteria
        {
            STARTS_WITH,
            IS,
            CONTAINS,
            ENDS_WITH
        }
        private const string AIE_DIRECTORY_URL = "/directory/v1";
        
        /// <summary>
        /// {0} takes the separator, "?" or "&amp;", and {1} takes the escaped value.
        /// </summary>
        private const string FormatIdSearch = "{0}id={1}";
        private const string FormatFirstNameSearch = "{0}firstName={1}";
        private const string FormatLastNameSearch = "{0}surname={1}";

        public AIEDirectoryHandler(string szAddress)
            : base(szAddress)
        {
        }

        public directoryResponse DirectoryLookup(string szDirectoryID, DirectorySearchCriteria lastnameCriteria, string szLastName, DirectorySearchCriteria firstnameCriteria, string szFirstName)
        {
            // Example: (null, STARTS_WITH, "Smi", CONTAINS, "an") requests
            // "/directory/v1/?surname=Smi*&firstName=*an*".
            return ResponseFromXML(new directoryResponse(), DirectoryLookupXML(szDirectoryID, lastnameCriteria, szLastName, firstnameCriteria, szFirstName));
        }
        public string DirectoryLookupXML(string szDirectoryID, DirectorySearchCriteria lastNameCriteria, string szLastName, DirectorySearchCriteria firstNameCriteria, string szFirstName)
        {
            string searchParams = buildDirectoryLookupParams(szDirectoryID, lastNameCriteria, szLastName, firstNameCriteria, szFirstName);
            // The "/" is always added, so a call with no search terms requests "/directory/v1/"
            // with no query.
            return NetworkUtil.SendHttpGet(HostAddress, AIE_DIRECTORY_URL + "/" + searchParams);
        }

        private string searchParameter(DirectorySearchCriteria criteria, string szText)
        {
            string searchParam = szText;
            // IS, and any value not listed, keeps the switch's default and returns szText
            // unchanged.
            switch (criteria)
            {
                case DirectorySearchCriteria.STARTS_WITH:
                    searchParam = szText + '*';
                    break;
                case DirectorySearchCriteria.CONTAINS:
                    searchParam = '*' + szText + '*';
                    break;
                case DirectorySearchCriteria.ENDS_WITH:
                    searchParam = '*' + szText;
                    break;
            }
            return searchParam;
        }

        private string buildDirectoryLookupParams(string szDirectoryID, DirectorySearchCriteria lastNameCriteria, string szLastName, DirectorySearchCriteria firstNameCriteria, string szFirstName)
        {
            // Stays empty when the id and both names are null or empty.
            string szSearchParams = string.Empty;

            string szParamSeparator = "?";
            // A non-empty id makes this an id search, and any names passed are ignored.
            if (!string.IsNullOrEmpty(szDirectoryID))
            {
                szSearchParams = string.Format(FormatIdSearch, szParamSeparator, Uri.EscapeUriString(szDirectoryID));
            }
            else
            {
                if (!string.IsNullOrEmpty(szLastName))
                {
                    szSearchParams += string.Format(FormatLastNameSearch, szParamSeparator, Uri.EscapeUriString(searchParameter(lastNameCriteria, szLastName)));
                    // After a surname, the separator becomes "&" so that a first name joins the
                    // same query.
                    szParamSeparator = "&";
                }
                if (!string.IsNullOrEmpty(szFirstName))
                {
                    // With only a first name given, it still takes the leading "?".
                    szSearchParams += string.Format(FormatFirstNameSearch, szParamSeparator, Uri.EscapeUriString(searchParameter(firstNameCriteria, szFirstName)));
                }
            }
            return szSearchParams;
        }
    }
}
