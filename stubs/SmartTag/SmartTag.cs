// Stand-in for Office's smart-tag API (Microsoft.Office.Interop.SmartTag), which Office's
// smart-tag engine supplies on Windows. Only the members VALTETIA.OfficeSmartTag implements
// or calls, written from those callers; indexed COM properties appear as get_X methods.
namespace Microsoft.Office.Interop.SmartTag
{
    /// <summary>Kind of text the host hands to a recognizer.</summary>
    public enum IF_TYPE
    {
        IF_TYPE_PARA = 8
    }

    /// <summary>Property bag the host keeps with each committed smart tag.</summary>
    public interface ISmartTagProperties
    {
        void Write(string key, string value);
        string get_Read(string key);
    }

    /// <summary>The host's site for the old recognizer interface.</summary>
    public interface ISmartTagRecognizerSite
    {
    }

    /// <summary>The host's site to which a recognizer commits its tags.</summary>
    public interface ISmartTagRecognizerSite2
    {
        ISmartTagProperties GetNewPropertyBag();
        void CommitSmartTag2(string smartTagName, int start, int length, ISmartTagProperties properties);
    }

    /// <summary>The host's token list of the text handed to Recognize2.</summary>
    public interface ISmartTagTokenList
    {
    }

    public interface ISmartTagRecognizer
    {
        string ProgId { get; }
        int SmartTagCount { get; }
        string get_Desc(int localeID);
        string get_Name(int localeID);
        string get_SmartTagDownloadURL(int smartTagID);
        string get_SmartTagName(int smartTagID);
        void Recognize(string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite recognizerSite);
    }

    public interface ISmartTagRecognizer2
    {
        void SmartTagInitialize(string applicationName);
        void Recognize2(string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite2 site, string applicationName, ISmartTagTokenList tokenList);
        void DisplayPropertyPage(int smartTagID, int localeID);
        bool get_PropertyPage(int smartTagID, int localeID);
    }

    public interface ISmartTagAction
    {
        string ProgId { get; }
        int SmartTagCount { get; }
        string get_Desc(int localeID);
        string get_Name(int localeID);
        string get_SmartTagCaption(int smartTagID, int localeID);
        string get_SmartTagName(int smartTagID);
        string get_VerbCaptionFromID(int verbID, string applicationName, int localeID);
        int get_VerbCount(string smartTagName);
        int get_VerbID(string smartTagName, int verbIndex);
        string get_VerbNameFromID(int verbID);
        void InvokeVerb(int verbID, string applicationName, object target, ISmartTagProperties properties, string text, string xml);
    }

    public interface ISmartTagAction2
    {
        void SmartTagInitialize(string applicationName);
        void InvokeVerb2(int verbID, string applicationName, object target, ISmartTagProperties properties, string text, string xml, int localeID);
        bool get_IsCaptionDynamic(int verbID, string applicationName, int localeID);
        bool get_ShowSmartTagIndicator(int verbID, string applicationName, int localeID);
        string get_VerbCaptionFromID2(int verbID, string applicationName, int localeID, ISmartTagProperties properties, string text, string xml, object target);
    }
}
