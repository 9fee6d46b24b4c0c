/*
 * Holds the verb IDs, smart tag names and host identifiers that SmartTagAction, SmartTagRecognizer
 * and SmartTagCalledParty compare against.
 */
namespace VALTETIA.OfficeSmartTag
{
    internal static class Constants
    {
        internal const int VerbId = 1;
        internal const int VerbIds = 1;
        /// <summary>
        /// get_VerbID adds a persona verb index to this base, so indexes 1 to 13 (PersonaVerbIds)
        /// give IDs 11 to 23, the range the two bounds below enclose.
        /// </summary>
        internal const int PersonaVerbIdBase = 10;
        internal const int PersonaVerbIds = 13;
        internal const int MinimumPersonaVerbId = 11;
        internal const int MaximumPersonaVerbId = 23;
        internal const string PersonaSmartTagName = "urn:schemas-microsoft-com:office:smarttags#PersonName";
        internal const string CallAssistantSmartTagName = "urn:schemas-galdevia-com:ace:valtetia#smarttag";

        internal const string CallElement = "VALTETIA.OfficeSmartTag.CallElement";

        internal const string OutlookApplication = "Microsoft Office Outlook";
        internal const string OutlookAssembly = "OUTLOOK";
        internal const string InternetExplorerApplication = "InternetExplorer.Application";
        internal const string IexploreAssembly = "iexplore";
    }
}
