/*
 * Acts as the COM smart tag recognizer: Office hands it text, and it finds callable numbers and
 * marks each one as the call-assistant tag. Recognize2 builds a SmartTagLocale from the call's
 * locale ID, runs MatchedElement.FindElements, and stores each match's CallElement in the tag's
 * property bag, where SmartTagAction reads it back to choose the number to dial.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using Microsoft.Office.Interop.SmartTag;

using log4net;

using VALTETIA.Common;
using VALTETIA.Languages;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OfficeSmartTag
{
    [Guid("134a615c-4ff1-4510-a48f-da72a57742a6")]
    [ComVisible(true)]
    [ProgId("VALTETIA.OfficeSmartTagRecogniser")]
    public class SmartTagRecognizer : ISmartTagRecognizer, ISmartTagRecognizer2
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SmartTagRecognizer()
        {
            LangUtils.SetupLanguagePack();
            OfficeConfiguration.Register();
        }

        #region ISmartTagRecognizer Members

        public string ProgId
        {
            get
            {
                return Marshal.GenerateProgIdForType(GetType());
            }
        }

        /// <summary>
        /// Only tag ID 1 exists here; get_SmartTagName returns null for any other ID.
        /// </summary>
        public int SmartTagCount
        {
            get
            {
                return 1;
            }
        }

        public string get_Desc(int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.smartTagDesc;   
        }

        public string get_Name(int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.trademark;     
        }

        public string get_SmartTagDownloadURL(int smartTagID)
        {
            return null;
        }

        public string get_SmartTagName(int smartTagID)
        {
            string smartTagName = null;
            if (smartTagID == 1)
            {
                smartTagName = Constants.CallAssistantSmartTagName;
            }
            return smartTagName;
        }

        public void SmartTagInitialize(string applicationName)
        {
        }

        /// <summary>
        /// Has no body; Office calls Recognize2 on this ISmartTagRecognizer2 implementation.
        /// </summary>
        public void Recognize(string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite recognizerSite)
        {
        }

        #endregion ISmartTagRecognizer Members

        #region ISmartTagRecognizer2 Members

        public void Recognize2(string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite2 site, string applicationName, ISmartTagTokenList tokenList)
        {
            try
            {
                logger.Debug("Recognize2: app='" + applicationName + 
                        "' text='" + text + "' localeID='" + localeID.ToString() + "'");

                // A new locale for each call, so its country rule is resolved again every time
                // text is recognized.
                SmartTagLocale locale = new SmartTagLocale((uint) localeID);

                List<MatchedElement> items =
                MatchedElement.FindElements(text, new MatchingProperties(locale, false, false));
                foreach (MatchedElement element in items)
                {
                    ISmartTagProperties bag = site.GetNewPropertyBag();
                    bag.Write(Constants.CallElement, element.CallElement);
                    // Smart tag positions start at 1, hence the + 1: a match with Index 0 and
                    // Length 12 is committed at position 1 with length 12.
                    site.CommitSmartTag2(Constants.CallAssistantSmartTagName, element.Index + 1, element.Length, bag);
                    logger.Debug("Recognize2 commit: Element='" + element.CallElement +
                                "' idx='" + (element.Index + 1) + "' len='" + element.Length + "'");
                }
            }
            catch (Exception e)
            {
                // A failure ends the loop, so matches after it are not committed; the error is
                // logged rather than passed to Office.
                logger.Error("Recognize2 exception.", e);
            }
        }

        public void DisplayPropertyPage(int smartTagID, int localeID)
        {
        }

        public bool get_PropertyPage(int smartTagID, int localeID)
        {
            return false;
        }

        #endregion ISmartTagRecognizer2 Members
    }
}
