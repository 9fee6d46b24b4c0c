/*
 * Acts as the COM smart tag action that Office asks for verbs and captions and calls when a verb
 * is picked. SmartTagInitialize creates the one SmartTagCalledParty that all later calls share, so
 * it has to run first; before then each use of calledParty throws, which the caption and invoke
 * methods only log. get_VerbCaptionFromID2 and InvokeVerb2 both load that party from the tag's
 * text or recognizer property, then either build a caption with GetMenuItemName or place a call
 * through MenuItemHandler. Verb 1 belongs to the call-assistant tag, and persona verbs 11 to 23
 * map to contact positions 0 to 12.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using Microsoft.Office.Interop.SmartTag;

using log4net;

using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.Languages;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OfficeSmartTag
{
    [ProgId("VALTETIA.OfficeSmartTagAction")]
    [ComVisible(true)]
    [Guid("6DBCD34B-55B5-46a8-B976-F317EFF8117D")]
    public class SmartTagAction : ISmartTagAction, ISmartTagAction2
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by every caption and invoke call; each one overwrites its name or number, so it
        /// holds the last tag text handled for a known verb.
        /// </summary>
        private SmartTagCalledParty calledParty;

        public SmartTagAction()
        {
            LangUtils.SetupLanguagePack();
            OfficeConfiguration.Register();
        }

        #region Private Methods

        /// <summary>
        /// Returns an empty string when the party has no contacts or the verb is unknown. For
        /// persona verb 13 the contact at position 13 - 11 = 2 is used; with fewer than three
        /// contacts the indexer returns null and the caption stays empty.
        /// </summary>
        private string GetMenuItemName(int verbID)
        {
            string rc = string.Empty;
            
            if (calledParty.HasContacts)
            {
                if (verbID == Constants.VerbId)
                {
                    rc = string.Format(VALTETIA.Languages.Properties.Resources.callButton, calledParty.Number);
                }
                
                else if (Constants.MinimumPersonaVerbId <= verbID &&
                        Constants.MaximumPersonaVerbId >= verbID)
                {
                    ContactNumber contact = calledParty[verbID - Constants.MinimumPersonaVerbId];
                    if (contact != null)
                    {
                        rc = string.Format(VALTETIA.Languages.Properties.Resources.callButton, contact.ToString());
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// A persona verb dials the contact at verbID - 11, the call-assistant verb dials position
        /// 0 of the party its Number setter built, and any other verb ID dials nothing.
        /// </summary>
        private void MenuItemHandler(int verbID, object target)
        {
            try
            {
                // dispatch the caller to the comms subsystem
                if (Constants.MinimumPersonaVerbId <= verbID &&
                        Constants.MaximumPersonaVerbId >= verbID)
                {
                    calledParty.MakeCall(verbID - Constants.MinimumPersonaVerbId);
                }
                else if (verbID == Constants.VerbId)
                {
                    calledParty.MakeCall(0);
                }
            }

            finally
            {
                // Runs even if MakeCall throws, so the COM reference to the target Office passed
                // in is released on every path before a forced collection.
                if (target != null)
                {
                    Marshal.ReleaseComObject(target);
                    System.GC.Collect();
                }
            }
        }

        #endregion Private declarations

        #region ISmartTagAction Members

        /// <summary>
        /// Has no body; Office calls InvokeVerb2 on this ISmartTagAction2 implementation, and that
        /// method does the work.
        /// </summary>
        public void InvokeVerb(int verbID, string applicationName, object target,
                ISmartTagProperties properties, string text, string xml)
        {
        }

        public string ProgId
        {
            get
            {
                return Marshal.GenerateProgIdForType(GetType());
            }
        }

        /// <summary>
        /// Two tags: ID 1 is the call-assistant tag and any other ID resolves to the persona name
        /// tag in get_SmartTagName.
        /// </summary>
        public int SmartTagCount
        {
            get
            {
                return 2;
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

        public string get_SmartTagCaption(int smartTagID, int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.trademark;
        }

        public string get_SmartTagName(int smartTagID)
        {
            return smartTagID == 1 ? Constants.CallAssistantSmartTagName : Constants.PersonaSmartTagName;
        }

        public string get_VerbCaptionFromID(int verbID, string applicationName, int localeID)
        {
            return null;
        }

        /// <summary>
        /// An unrecognized tag name gets 0 verbs; the call-assistant tag has one and the persona
        /// tag 13.
        /// </summary>
        public int get_VerbCount(string smartTagName)
        {
            int rc = 0;
            if (smartTagName == Constants.CallAssistantSmartTagName)
            {
                rc = Constants.VerbIds;
            }
            else if (smartTagName == Constants.PersonaSmartTagName)
            {
                rc = Constants.PersonaVerbIds;
            }
            return rc;
        }

        public int get_VerbID(string smartTagName, int verbIndex)
        {
            if (smartTagName == Constants.PersonaSmartTagName)
            {
                // checked makes an oversized index throw OverflowException instead of wrapping to
                // a negative ID.
                return checked(Constants.PersonaVerbIdBase + verbIndex);
            }
            else
            {
                // Call-assistant indexes pass through unchanged, so index 1 yields
                // Constants.VerbId.
                return verbIndex;
            }
        }

        public string get_VerbNameFromID(int verbID)
        {
            return verbID == Constants.VerbId ? "valtetiaCall" : "personaCall";
        }

        #endregion ISmartTagAction Members

        #region ISmartTagAction2 Members

        public void InvokeVerb2(int verbID, string applicationName, object target,
                ISmartTagProperties properties, string text, string xml, int localeID)
        {
            try
            {
                logger.Debug("InvokeVerb2: verbID='" + verbID.ToString() +
                        "' app='" + applicationName + "' text='" + text + "' XML='" + xml + "'");

                // Setting Name starts a contact lookup, so it is skipped when the party already
                // holds this text, as after a caption request for the same tag.
                if (Constants.MinimumPersonaVerbId <= verbID &&
                        Constants.MaximumPersonaVerbId >= verbID)
                {
                    if (calledParty.Name != text)
                    {
                        calledParty.Name = text;
                    }
                }
                else if (verbID == Constants.VerbId)
                {
                    // Prefers the number the recognizer stored in the tag's property bag under
                    // CallElement and falls back to the visible text when there is no bag or the
                    // value is empty.
                    string callElement = string.Empty;
                    if (properties != null)
                    {
                        callElement = properties.get_Read(Constants.CallElement);
                        logger.Debug("InvokeVerb2: bag='" + callElement + "'");
                    }
                    
                    if (string.IsNullOrEmpty(callElement))
                    {
                        calledParty.Number = text;
                    }
                    else
                    {
                        calledParty.Number = callElement;
                    }
                }

                // Runs after the party is loaded so MakeCall uses this tag's contacts; an unknown
                // verb ID gets here with nothing dialed and only the target released.
                MenuItemHandler(verbID, target);
            }

            catch (Exception e)
            {
                // Failures are logged and swallowed so no exception returns to the Office host.
                logger.Error("InvokeVerb2 Exception.", e);
            }
        }
        /// <summary>
        /// Creates the party the caption and invoke calls read; calling it again replaces the party
        /// and drops its state.
        /// </summary>
        public void SmartTagInitialize(string applicationName)
        {
            calledParty = new SmartTagCalledParty(applicationName);
        }

        /// <summary>
        /// Returning true has Office fetch each tag's caption through get_VerbCaptionFromID2, which
        /// lets the caption show that tag's number or contact.
        /// </summary>
        public bool get_IsCaptionDynamic(int verbID, string applicationName, int localeID)
        {
            return true;
        }

        public bool get_ShowSmartTagIndicator(int verbID, string applicationName, int localeID)
        {
            return true;
        }

        /// <summary>
        /// Loads the party the same way InvokeVerb2 does and returns its caption; an unknown verb
        /// or any exception yields an empty string, logged in the latter case.
        /// </summary>
        public string get_VerbCaptionFromID2(int verbID, string applicationName, int localeID,
                ISmartTagProperties properties, string text, string xml, object target)
        {
            string rc = string.Empty;
            try
            {
                logger.Debug("get_VerbCaptionFromID2: verbID='" + verbID.ToString() +
                        "' localeID='" + localeID.ToString() + "' app='" + applicationName + "' text='" + text + "' XML='" + xml + "'");

                if (Constants.MinimumPersonaVerbId <= verbID &&
                        Constants.MaximumPersonaVerbId >= verbID)
                {
                    if (calledParty.Name != text)
                    {
                        calledParty.Name = text;
                    }
                    rc = GetMenuItemName(verbID);
                }
                else if (verbID == Constants.VerbId)
                {
                    string callElement = string.Empty;

                    if (properties != null)
                    {
                        callElement = properties.get_Read(Constants.CallElement);
                        logger.Debug("get_VerbCaptionFromID2: bag='" + callElement + "'");
                    }
                    
                    if (string.IsNullOrEmpty(callElement))
                    {
                        calledParty.Number = text;
                    }
                    else
                    {
                        calledParty.Number = callElement;
                    }
                    rc = GetMenuItemName(verbID);
                }

                logger.Debug("get_VerbCaptionFromID2 : rc = " + rc);
            }

            catch (Exception e)
            {
                logger.Error("get_VerbCaptionFromID2 Exception.", e);
            }
            return rc;
        }
        #endregion ISmartTagAction2 Members
    }
}
