using System;
using System.Collections.Generic;
using System.Text;
using O = Microsoft.Office.Interop.Outlook;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.Languages.Properties;
using log4net;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Represents an Outlook conference item. The class provides a Create method
    /// to build an OutlookConferenceItem from an Outlook appointment that is representative
    /// of a conference call.
    /// </summary>
    public class OutlookConferenceItem
    {
        #region Private fields
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Public properties
        /// <summary>
        /// Conference party bridge details. This can be null if a web collaboration url is present.
        /// </summary>
        public CalledParty ConferenceParty { get; private set; }

        /// <summary>
        /// The web collaboration url if found. Null if not present.
        /// </summary>
        public String WebCollaborationUrl { get; private set; }

        /// <summary>
        /// True if the application is the host of the web conference.
        /// </summary>
        public bool IsHost { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Create an OutlookConferenceItem from the supplied called party and the
        /// web collaboration url if present.
        /// </summary>
        /// <param name="calledParty"></param>
        /// <param name="isHost"></param>
        /// <param name="url"></param>
        public OutlookConferenceItem(CalledParty calledParty, Boolean isHost, String url)
        {
            this.ConferenceParty = calledParty;
            this.IsHost = isHost;
            this.WebCollaborationUrl = url;
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Builds a set of String data from the supplied conference bridge in a format that
        /// is easily readable, suitable for the Location property of an Outlook Appointment.
        /// </summary>
        /// <param name="bridgeDetails">Conference bridge to convert to a String.</param>
        /// <returns>A string that represents the conference bridge, can be empty string.</returns>
        public static String BuildConferenceDataForLocation(ConferenceBridge bridgeDetails)
        {
            StringBuilder builder = new StringBuilder();
            if (bridgeDetails != null && bridgeDetails.AccessNumbers.Count > 0)
            {
                //Add the access numbers
                Boolean firstnumber = false;
                String data;
                foreach (AccessNumber number in bridgeDetails.AccessNumbers)
                {
                    if (!firstnumber)
                    {
                        // The first number goes in without a separator; every later one is wrapped
                        // by the separator format.
                        data = String.IsNullOrEmpty(number.Description) ? number.Number: String.Format(Resources.outlookConfBridgeFormat, number.Description, number.Number);
                        builder.Append(data);
                        firstnumber = true;
                    }
                    else
                    {                        
                        data = String.IsNullOrEmpty(number.Description) ? number.Number: String.Format(Resources.outlookConfBridgeFormat, number.Description, number.Number);
                        builder.Append(String.Format(Resources.outlookConfSepFormat, data));
                    }
                }

                //Add the passcode
                String passcodeData = String.Format(Resources.outlookConfPasscodeFormat, bridgeDetails.PassCode);
                builder.Append(String.Format(Resources.outlookConfSepFormat, passcodeData));

                //Add the url
                if (!String.IsNullOrEmpty(bridgeDetails.WebCollaborationUrl))
                {
                    builder.Append(String.Format(Resources.outlookConfSepFormat, bridgeDetails.WebCollaborationUrl));
                }
            }

            return builder.ToString();
        }
        #endregion

        #region Private static methods
        /// <summary>
        /// Returns null when there are no bridge details or no access numbers, which makes the
        /// caller fall back to an attendee item.
        /// </summary>
        private static OutlookConferenceItem CreateHostConference(ConferenceBridge bridgeDetails)
        {
            OutlookConferenceItem result = null;
            if(bridgeDetails != null)
            {
                if(bridgeDetails.AccessNumbers.Count > 0)
                {
                    CalledParty calledParty = new CalledParty(Resources.calledPartyConferenceName);
                    foreach(AccessNumber number in bridgeDetails.AccessNumbers)
                    {
                        // The comma after the number separates the dial string from the host code,
                        // for example "5550100,1234".
                        calledParty.AddNumber(Resources.calledPartyConferenceBridge, number.Number + "," + bridgeDetails.HostCode);
                    }

                    // The host link is preferred; the attendee link is used only when no host link
                    // is set.
                    String conferenceUrl =  !String.IsNullOrEmpty(bridgeDetails.HostWebCollaborationUrl)? bridgeDetails.HostWebCollaborationUrl : bridgeDetails.WebCollaborationUrl;
                    result = new OutlookConferenceItem(calledParty, true, conferenceUrl);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first configured bridge whose number and code match a found element, or
        /// null.
        /// </summary>
        private static ConferenceBridge GetConferenceBridge(List<MatchedElement> elms)
        {
            ConferenceBridge result = null;

            if (elms != null && elms.Count > 0)
            {
                ConferenceConfiguration config = ApplicationConfiguration.UserConferenceDetails;               
                if (config != null && config.ConferenceBridges.Count > 0)
                {
                    String[] conference;
                    foreach (MatchedElement elm in elms)
                    {
                        // Only elements of the form "number,code" are checked against the
                        // configuration; others are skipped.
                        conference = elm.CallElement.Split(new char[] { ',' });
                        if (conference.Length == 2)
                        {
                            ConferenceBridge bridge = config.GetConferenceBridge(conference[0], conference[1]);
                            if (bridge != null)
                            {
                                result = bridge;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tries the desktop country first, then retries with calling code 1 when nothing matched,
        /// so North American style numbers are still found.
        /// </summary>
        private static List<MatchedElement> FindMatches(String text)
        {
            OutlookLocale locale = new OutlookLocale();
            List<MatchedElement> elms = MatchedElement.FindElements(text, new MatchingProperties(locale, false, true));
            if (elms.Count == 0 && locale.CountryCode != "1")
            {
                locale = new OutlookLocale("1");
                elms = MatchedElement.FindElements(text, new MatchingProperties(locale, false, true));
            }
            return elms;
        }
        #endregion

        #region Public static methods

        /// <summary>
        /// Create an Outlook conference item from the location of an appointment.
        /// Conference items can either be items that are hosting the conference or
        /// items that are attendees of the conference.
        /// 
        /// If checkForHost is true and the current user sent the appointment, the
        /// matched numbers are looked up in the user's conference bridges and, when
        /// found, a host item is created that dials each access number with the host code.
        /// Otherwise an attendee item is created from the matched numbers and any
        /// web conference url in the location.
        /// </summary>
        /// <param name="ai">The Outlook Appointment item to read.</param>
        /// <param name="checkForHost">True if the host field should be checked..</param>
        /// <returns>Returns an Outlook conference item, or null if no conference details were found.</returns>
        public static OutlookConferenceItem Create(O.AppointmentItem ai, Boolean checkForHost = true)
        {
            OutlookConferenceItem result = null;
            if(ai != null)
            {
                String text = ai.Location;
                if (!String.IsNullOrEmpty(text))
                {                    
                    // Matches are found before the host check because both the host and the
                    // attendee paths use them.
                    List<MatchedElement> elms = FindMatches(text);
                    if (checkForHost && IsSender(ai))
                    {
                        result = CreateHostConference(GetConferenceBridge(elms));
                    }
                    
                    // Also reached when the sender has no matching bridge in the configuration.
                    if(result == null)
                    {
                        CalledParty calledParty = new CalledParty(Resources.calledPartyConferenceName);
                        if (elms.Count > 0)
                        {                            
                            foreach (MatchedElement elm in elms)
                            {
                                calledParty.AddNumber(Resources.calledPartyConferenceBridge, elm.CallElement);
                            }
                        }
                        String url = WebConference.FindUrl(text);

                        // An item is created only if there is at least one number or a web link;
                        // otherwise the result stays null.
                        if (calledParty.Contacts.Count > 0 || !String.IsNullOrEmpty(url))
                        {
                            // The party is null when only a link was found, as the property
                            // summary allows.
                            result = new OutlookConferenceItem(calledParty.Contacts.Count > 0 ? calledParty: null, false, url);
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region Private static methods
        /// <summary>
        /// Any failure reading the MAPI properties is logged and counts as not being the sender.
        /// </summary>
        private static Boolean IsSender(O.AppointmentItem ai)
        {
            Boolean result = false;
            try
            {
                if (ai != null)
                {
                    if (!String.IsNullOrEmpty(ai.Location))
                    {
                        if (ai.PropertyAccessor != null)
                        {
                            // This MAPI named property is read as a flag; when it is absent the
                            // result stays false.
                            Boolean? cdoPropertyIsConferenceReceived = ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B") as Boolean?;
                            if (cdoPropertyIsConferenceReceived != null && cdoPropertyIsConferenceReceived.HasValue)
                            {
                                // When the flag is set, the sender's entry id is compared with the
                                // current user's address, ignoring case.
                                if (cdoPropertyIsConferenceReceived.Value)
                                {
                                    String entryId = ai.PropertyAccessor.BinaryToString(ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102"));
                                    O.AddressEntry addressEntry = ai.Session.GetAddressEntryFromID(entryId);
                                    if (addressEntry != null && addressEntry.Address.ToUpper().Equals(ai.Session.CurrentUser.Address.ToUpper()))
                                    {
                                        result = true;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                            }
                        }
                    }                                                
                }
            }
            catch(Exception ex)
            {
                logger.Error("IsConferenceHost failure.", ex);
            }

            return result;
        }
        #endregion
    }
}
