using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;
using VALTETIA.Languages;
using VALTETIA.OfficeAddinCommon;
using stdole;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;
using VALTETIA.Languages.Properties;
using Office = Microsoft.Office.Core;

namespace VALTETIA.OutlookAddinCommon
{

    public enum ReminderAction
    {
        None = 0,
        CallContact = 1,
        JoinConference = 2,
        HostConference = 3
    };

    /// <summary>
    /// Implements functionality specific to custom Outlook UI.
    /// </summary>
    [ComVisible(true)]
    public class CustomUI : Office.IRibbonExtensibility
    {
        /// <summary>
        /// Logger for this class
        /// </summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The XML string containing the tag for a new line.  Used for SuperTips, as new lines are not permitted in 
        /// SuperTips anymore, but a new line token is permitted by the XML schema.
        /// </summary>
        private const string NewLine = "&#13;";

        /// <summary>
        /// Call Label/Image format for use under the Call group in messages.
        /// </summary>
        private const string CallButtonIdFormat = "CallButtonId{0}";
        private const string CallButtonFormat = "<button id=\"{0}\" label=\"{1}\" onAction=\"OnButtonAction\" getImage=\"GetMakeCallMenuImage\" supertip=\"{2}\" screentip=\"{3}\" tag=\"{4}\"/>";
        private const string WebCollabButtonFormat = "<button id=\"{0}\" label=\"{1}\" onAction=\"OnButtonAction\" supertip=\"{2}\" screentip=\"{3}\" tag=\"{4}\"/>";
        private const string AddConferenceDetailsButtonFormat = "<button id=\"{0}\" label=\"{1}\" onAction=\"OnAddConferenceDetailsButtonAction\" supertip=\"{2}\" screentip=\"{3}\" tag=\"{4}\"/>";
        /// <summary>
        /// This is built once, in the static initializer, so it uses the language active when the
        /// type first loads.
        /// </summary>
        private static readonly string NoDevicesButton = string.Format(DisabledButtonFormat, Resources.menuNoDevices);

        /// <summary>
        /// Format for a simple disabled button.
        /// </summary>
        private const string DisabledButtonFormat = "<button id=\"DisabledButtton\" label=\"{0}\" enabled=\"false\" getImage=\"GetMakeCallMenuImage\" />";

        /// <summary>
        /// Format for a menu or button separator in the dynamic menus.
        /// </summary>
        private const string MenuSeparatorFormat = "<menuSeparator id=\"menusep{0}\" title=\"{1}\" />";

        /// <summary>
        /// Format for a dynamic menu.
        /// </summary>
        private const string DynamicMenuFormat = "<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\" >{0}</menu>";

        /// <summary>
        /// Reference to the ribbon driving this UI.
        /// </summary>
        private Office.IRibbonUI ribbon;

        private CalledPartyLookupTaskManager taskManager;

        private Hashtable conferenceItems;
        /// <summary>
        /// Gets a reference to our OutlookAddinCommon object.
        /// </summary>
        protected OutlookAddinCommon AddIn { get; private set; }

        /// <summary>
        /// Creates a new CustomUI object.
        /// </summary>
        /// <param name="addin">The OutlookAddinCommon object driving this install.</param>
        public CustomUI(OutlookAddinCommon addin)
        {
            // First thing we need to do is to setup the LangUtils so that any language strings will be found.
            LangUtils.SetupLanguagePack();

            AddIn = addin;
            taskManager = new CalledPartyLookupTaskManager(AddIn);
            conferenceItems = new Hashtable();
        }

        /// <summary>
        /// Cleans up any outstanding resources for this inspector as it is closing.
        /// </summary>
        /// <param name="inspector"></param>
        public void Clean(Outlook.Inspector inspector)
        {
            // Invalidate here assumes OnRibbonLoad has already set the ribbon. If it has not, this
            // throws before the task and conference entries are removed.
            ribbon.Invalidate();
            taskManager.Remove(inspector);
            // Contains is checked first, but Hashtable.Remove on a missing key does nothing
            // anyway.
            if (conferenceItems.Contains(inspector)) {
                conferenceItems.Remove(inspector);
            }
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// Chooses which ribbon style to setup.
        /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        public virtual string GetCustomUI(string ribbonID)
        {
            string resultXML = string.Empty;

            // Each ribbon ID maps to one embedded XML definition. Any other ID returns an empty
            // string, which means no custom UI for that window.
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Mail.Read":
                    resultXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabReadMessage.xml");
                    break;
                case "Microsoft.Outlook.Appointment":
                    resultXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabAppointment.xml");
                    break;
                case "Microsoft.Outlook.Contact":
                    resultXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabContact.xml");
                    break;
                default:
                    logger.Debug("Ribbon UI ID not handled:" + ribbonID);
                    break;
            }
            return resultXML;
        }

        /// <summary>
        /// Associates this class to the current ribbon driving the UI.
        /// </summary>
        /// <param name="ribbonUI"></param>
        public void OnRibbonLoad(Office.IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }
        #endregion

        /// <summary>
        /// Retrieves the context inspector object for the associated outlook object/call.  If not inspector, we assume
        /// that we do not know about the inspector and return null.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private OutlookConferenceItem GetConferenceItemFromControl(Office.IRibbonControl control)
        {
            OutlookConferenceItem result = null;
            if (control != null && control.Context != null && control.Context is Outlook.Inspector)
            {
                // The conference map is keyed by inspector. A missing key returns null from the
                // Hashtable, so callers treat it as "no conference".
                result = conferenceItems[control.Context as Outlook.Inspector] as OutlookConferenceItem;
            }
            return result;
        }

        #region Communicate group callbacks
        /// <summary>
        /// Returns whether the Communicate group should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsCommunicateGroupVisible(Office.IRibbonControl control)
        {
            bool result = true;
            // Lookup tasks are created only for messages the current user did not send. The group
            // itself is always visible.
            if (!IsSenderCurrentUser(control))
            {
                if (control != null && control.Context != null && control.Context is Outlook.Inspector)
                {
                    // This callback starts the asynchronous called-party lookup. The screentip,
                    // supertip and menu callbacks only read the lookup's result later.
                    taskManager.CreateTask(control.Context as Outlook.Inspector);
                }
            }
            return result;

        }

        /// <summary>
        /// Returns whether the Communicate group for an appointment should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsCommunicateGroupForAppointmentVisible(Office.IRibbonControl control)
        {
            if (control != null && control.Context != null && control.Context is Outlook.Inspector)
            {
                Outlook.Inspector insp = control.Context as Outlook.Inspector;
                if (insp.CurrentItem != null && insp.CurrentItem is Outlook.AppointmentItem)
                {
                    Outlook.AppointmentItem ai = insp.CurrentItem as Outlook.AppointmentItem;
                    OutlookConferenceItem item = GetConferenceItemFromControl(control);
                    if (item != null)
                    {
                        logger.Warn("There should not be a conference item associated with this inspector, but there is. It will be overwritten.");
                    }
                    // A new conference item is built each time Office asks for visibility and
                    // replaces any existing one. The join, host and web callbacks read this map
                    // entry, keyed by inspector.
                    item = VALTETIA.OutlookAddinCommon.OutlookConferenceItem.Create(ai, true);
                    conferenceItems[insp] = item;
                }
            }
            return true;
        }

        /// <summary>
        /// Overrides the Microsoft trademark for Communicate.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetCommunicateGroupLabel(Office.IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.trademark;
        }
        #endregion
        /// <summary>
        /// Returns the XML for the dynamic menu learned by the results of the LDAP query.
        /// </summary>
        /// <param name="control">
        /// The contextual control calling for a dynamic menu
        /// </param>
        /// <returns>
        /// A string containing an XML definition for a menu.
        /// </returns>
        public string GetCallContactContent(Office.IRibbonControl control)
        {
            // If an error occurs, an empty string is returned, which leaves the menu without
            // content instead of throwing into Office.
            string result = string.Empty;
            try
            {
                CalledParty calledParty = null;

                if (control != null && control.Context != null && control.Context is Outlook.Inspector)
                {
                    calledParty = taskManager.GetCalledParty(control.Context as Outlook.Inspector);
                }
                result = GetCallContactContent(calledParty);
            }
            catch (Exception ex)
            {
                // We don't want callbacks to throw exceptions.  so we trap them, log them, and move on.
                logger.Error("GetCallContactContent failure:", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the XML for the dynamic menu learned by the results of the LDAP query.
        /// </summary>
        /// <param name="calledParty">
        /// The contextual control called party for a dynamic menu.
        /// </param>
        /// <returns>
        /// A string containing an XML definition for a menu.
        /// </returns>
        protected string GetCallContactContent(CalledParty calledParty)
        {
            StringBuilder xmlStr = new StringBuilder();

            // 
            // First we ensure that the contact is valid.
            // If not, nothing is done, and an empty XML string is returned.
            //
            if (calledParty != null && !string.IsNullOrEmpty(calledParty.DisplayName)
                && calledParty.Contacts.Count > 0)
            {
                int buttonIndex = 0;
                foreach (ContactNumber contact in calledParty.Contacts)
                {
                    // The ids are 1-based and unique only within this menu, for example
                    // CallButtonId1, CallButtonId2.
                    string id = string.Format(CallButtonIdFormat, (++buttonIndex).ToString());

                    // the Uri + DisplayName will uniquely identify a call, since the displayname is appended to the invoked number as a query, making it unique
                    // The values are escaped because they go into XML attributes.
                    string label = SecurityElement.Escape(contact.ToString());
                    xmlStr.Append(string.Format(CallButtonFormat, id, label, label,
                        SecurityElement.Escape(calledParty.DisplayName), SecurityElement.Escape(contact.Uri)));
                }
            }
            else
            {
                // An invalid or unresolved party still returns a menu, with one disabled "no
                // devices" entry, so the dropdown is never empty.
                xmlStr.Append(NoDevicesButton);
            }
            // Dynamic menu content must be wrapped in a menu element with the customUI namespace,
            // or Office rejects it.
            return string.Format(DynamicMenuFormat, xmlStr.ToString());
        }

        /// <summary>
        /// Handler to make an outbound call to a number.
        /// </summary>
        /// <param name="control">The IRibbonControl calling this callback.</param>
        public void OnButtonAction(Office.IRibbonControl control)
        {
            try
            {
                if (control != null && !string.IsNullOrEmpty(control.Tag))
                {
                    // A tag can be either a call URI or a web collaboration URL. IsUrl decides
                    // which one the dispatcher gets.
                    if (WebConference.IsUrl(control.Tag))
                    {
                        Dispatcher.StartWebCollaborationAsync(control.Tag);
                    }
                    else
                    {
                        Dispatcher.MakeCallAsync(control.Tag);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("OnButtonAction failure:", ex);
            }
        }



        /// <summary>
        /// Returns the label for the Call button.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetCallContactLabel(Office.IRibbonControl control)
        {
            return Resources.ribbonCallContact;
        }

        /// <summary>
        /// Returns the screentip to display over the Call appointment button.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetCallContactScreentip(Office.IRibbonControl control)
        {
            CalledParty calledParty = null;
            string screenTip = Resources.errorContactNotFound;
            if (control != null && control.Context != null && control.Context is Outlook.Inspector)
            {
                calledParty = taskManager.GetCalledParty(control.Context as Outlook.Inspector);
                if (calledParty != null && !string.IsNullOrEmpty(calledParty.DisplayName))
                {
                    screenTip = calledParty.DisplayName;
                }
            }
            return screenTip;
        }


        /// <summary>
        /// Returns the supertip to display over the Communicate appointment button.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetCallContactSupertip(Office.IRibbonControl control)
        {
            string supertip = string.Empty;
            if (control != null && control.Context != null && control.Context is Outlook.Inspector)
            {
                CalledParty calledParty = taskManager.GetCalledParty(control.Context as Outlook.Inspector);
                if (calledParty != null && !string.IsNullOrEmpty(calledParty.DisplayName))
                {
                    supertip = string.Format(Resources.ribbonCallContactSupertip, calledParty.DisplayName);
                }
            }
            return supertip;
        }

        /// <summary>
        /// Returns whether the join conference button should be enabled or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsJoinConferenceEnabled(Office.IRibbonControl control)
        {
            return GetConferenceItemFromControl(control) != null;
        }

        /// <summary>
        /// Handles the on action for the join conference buttons.
        /// </summary>
        /// <param name="control"></param>
        public void OnJoinConferenceButtonAction(Office.IRibbonControl control)
        {
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null)
            {
                // The dial-in number takes priority over the web URL. Only the first contact is
                // used here, which matches the single-button case where exactly one number exists.
                if (cItem.ConferenceParty != null && cItem.ConferenceParty.Contacts.Count > 0)
                {
                    Dispatcher.MakeCallAsync(cItem.ConferenceParty.Contacts[0].Uri);
                }
                else if (!string.IsNullOrEmpty(cItem.WebCollaborationUrl))
                {
                    Dispatcher.StartWebCollaborationAsync(cItem.WebCollaborationUrl);
                }
            }
            else
            {
                logger.Error("Failed to find associated conference item for this action.");
            }
        }

        /// <summary>
        /// Returns the appropriate label for the join conference button.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetJoinConferenceLabel(Office.IRibbonControl control)
        {
            string label = Resources.ribbonJoinConference;
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null)
            {
                // The web collaboration label is used only when there is a URL and no dial-in
                // numbers. When both exist, the label stays join or host.
                if (!string.IsNullOrEmpty(cItem.WebCollaborationUrl) &&
                  (cItem.ConferenceParty == null || cItem.ConferenceParty.Contacts == null ||
                   cItem.ConferenceParty.Contacts.Count == 0))
                {
                    label = Resources.ribbonWebCollaboration;
                }
                else if (cItem.IsHost)
                {
                    label = Resources.ribbonHostConference;
                }
            }
            return label;
        }

        /// <summary>
        /// Returns the dynamic menu for the join conferene options.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetMultipleBridgeContent(Office.IRibbonControl control)
        {
            string result = string.Empty;
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null)
            {
                StringBuilder sb = new StringBuilder();
                int buttonIndex = 0;
                if (cItem.ConferenceParty != null && cItem.ConferenceParty.Contacts != null &&
                  !string.IsNullOrEmpty(cItem.ConferenceParty.DisplayName) &&
                  cItem.ConferenceParty.Contacts.Count > 0)
                {
                    foreach (ContactNumber contact in cItem.ConferenceParty.Contacts)
                    {
                        // the Uri + DisplayName will uniquely identify a call, since the 
                        // displayname is appended to the invoked number as a query, making it unique
                        string id = string.Format(CallButtonIdFormat, (++buttonIndex).ToString());
                        sb.Append(string.Format(CallButtonFormat, id, contact, contact,
                        cItem.ConferenceParty.DisplayName, contact.Uri));
                    }
                }
                if (!string.IsNullOrEmpty(cItem.WebCollaborationUrl))
                {
                    // The shared buttonIndex continues after the numbers, so the web button id
                    // does not collide with the call button ids in the same menu. For example, 2
                    // numbers give ids 1 and 2, and the web button gets id 3.
                    string id = string.Format(CallButtonIdFormat, (++buttonIndex).ToString());
                    sb.Append(string.Format(WebCollabButtonFormat, id,
                                            Resources.conferenceWebCollaboration,
                                            Resources.conferenceWebCollaboration,
                                            Resources.calledPartyConferenceName,
                                            cItem.WebCollaborationUrl.Replace("&", "&amp;")));
                }
                result = string.Format(DynamicMenuFormat, sb.ToString());

            }
            return result;
        }

        /// <summary>
        /// Returns whether the join confernece button should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsJoinConferenceVisible(Office.IRibbonControl control)
        {
            bool result = false;
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null)
            {
                // The visibility rules are the mirror image of
                // IsMultipleBridgeJoinConferenceVisible. One number with no web URL, or a web URL
                // with no numbers, gives the single button. Any other mix goes to the dynamic
                // menu.
                if (cItem.ConferenceParty != null && cItem.ConferenceParty.Contacts != null)
                {
                    if (cItem.ConferenceParty.Contacts.Count == 1 && string.IsNullOrEmpty(cItem.WebCollaborationUrl))
                    {
                        result = true;
                    }
                    else if (cItem.ConferenceParty.Contacts.Count == 0 && !string.IsNullOrEmpty(cItem.WebCollaborationUrl))
                    {
                        result = true;
                    }
                }
                else if (!string.IsNullOrEmpty(cItem.WebCollaborationUrl))
                {
                    result = true;
                }
            }
            else
            {
                // With no conference item, the join button stays visible (as a placeholder) only
                // when neither the single-bridge add button nor the multi-bridge add menu is
                // offered. Because of this, the two states are mutually exclusive on the ribbon.
                result = !IsAddConferenceDetailsEnabled(control) && !IsMultipleAddConferenceDetailsVisible(control);
            }
            return result;
        }

        /// <summary>
        /// Returns whether the dynamic menu for join conference options should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsMultipleBridgeJoinConferenceVisible(Office.IRibbonControl control)
        {
            bool result = false;
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null && cItem.ConferenceParty != null && cItem.ConferenceParty.Contacts != null)
            {
                // Two or more numbers, or one number together with a web URL, need a menu. For
                // example, 1 number plus a URL gives 2 menu entries.
                result = cItem.ConferenceParty.Contacts.Count > 1 ||
                  (cItem.ConferenceParty.Contacts.Count == 1 && !string.IsNullOrEmpty(cItem.WebCollaborationUrl));
            }
            return result;
        }

        /// <summary>
        /// Returns the super tip for the join conference buttons.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetJoinConferenceSupertip(Office.IRibbonControl control)
        {
            OutlookConferenceItem cItem = GetConferenceItemFromControl(control);
            if (cItem != null && cItem.IsHost)
            {
                return Resources.ribbonHostConferenceSuperTip;
            }
            else
            {
                return Resources.ribbonJoinConferenceSuperTip;
            }
        }

        /// <summary>
        /// Returns the appointment item of the control passed into it.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private static Outlook.AppointmentItem GetAppointmentItem(Office.IRibbonControl control)
        {
            Outlook.AppointmentItem ai = null;
            if (control != null && control.Context != null && control.Context is Outlook.Inspector
                && (control.Context as Outlook.Inspector).CurrentItem != null
                && (control.Context as Outlook.Inspector).CurrentItem is Outlook.AppointmentItem)
            {
                ai = (control.Context as Outlook.Inspector).CurrentItem as Outlook.AppointmentItem;
            }
            return ai;
        }

        /// <summary>
        /// Determines whether the add conference details button should be enabled.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        private bool IsAddConferenceDetailsEnabled(Outlook.AppointmentItem ai)
        {
            bool enabled = false;
            // Details can be added only while the location is empty. Once a bridge has been
            // written into the location, the next ribbon refresh turns this off.
            if (ai != null && string.IsNullOrEmpty(ai.Location))
            {
                // Only an appointment whose MAPI boolean property reads false gets this far; a
                // missing property, true, or any other type leaves the button disabled.
                if (ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B") as bool? == false)
                {
                    try
                    {
                        // The owner property is binary, so BinaryToString turns it into the hex
                        // entry ID that GetAddressEntryFromID expects.
                        object owner = ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102");
                        if (owner != null)
                        {
                            string entryId = ai.PropertyAccessor.BinaryToString(owner);
                            Outlook.AddressEntry entry = AddIn.Application.Session.GetAddressEntryFromID(entryId);
                            // An owner that cannot be resolved, or that has no address, counts as
                            // the current user. The address comparison ignores case.
                            if (entry == null || string.IsNullOrEmpty(entry.Address) ||
                                entry.Address.ToUpper().Equals(AddIn.Application.Session.CurrentUser.Address.ToUpper()))
                            {
                                enabled = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Debug(ex);
                        enabled = true;
                    }
                }
            }
            return enabled;
        }

        /// <summary>
        /// Returns the dynamic menu contents for the add conference detail buttons.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetMultipleAddConferenceDetailsContent(Office.IRibbonControl control)
        {
            string result = string.Empty;
            ConferenceConfiguration conferenceConfig = ApplicationConfiguration.UserConferenceDetails;
            if (conferenceConfig != null && conferenceConfig.ConferenceBridges.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // The separator id is fixed as menusep1. That is enough because this menu holds
                // only one separator.
                sb.Append(string.Format(MenuSeparatorFormat, 1, Resources.labelSelectBridge));
                int buttonIndex = 0;
                foreach (ConferenceBridge bridge in conferenceConfig.ConferenceBridges)
                {
                    // These ids and tags start at 0, unlike the call buttons, which start at 1.
                    // The tag is used as the index into ConferenceBridges, so it must stay
                    // zero-based and in the same order as the list.
                    string id = string.Format(CallButtonIdFormat, buttonIndex.ToString());
                    sb.Append(string.Format(AddConferenceDetailsButtonFormat, id, SecurityElement.Escape(bridge.Description),
                        BuildSuperTip(bridge), SecurityElement.Escape(bridge.Description), buttonIndex.ToString()));
                    buttonIndex++;
                }
                result = string.Format(DynamicMenuFormat, sb.ToString());
            }
            return result;
        }

        /// <summary>
        /// Constructs the full supertip string from the bridges configuration.
        /// </summary>
        /// <param name="bridge"></param>
        /// <returns></returns>
        private string BuildSuperTip(ConferenceBridge bridge)
        {
            StringBuilder sb = new StringBuilder();
            // NewLine is an XML character reference, so the line breaks survive inside the
            // supertip attribute.
            sb.Append(Resources.labelConferenceNumbers + NewLine);
            foreach (AccessNumber accessNum in bridge.AccessNumbers)
            {
                // Descriptions and URLs are escaped because the supertip goes into an XML
                // attribute. An unescaped ampersand would make the whole dynamic menu fail to
                // parse.
                sb.Append(string.IsNullOrEmpty(accessNum.Description) ? accessNum.Number : string.Format(Resources.outlookConfBridgeFormat, accessNum.Description.Replace("&", "&amp;"), accessNum.Number));
                sb.Append(NewLine);
            }
            sb.Append(NewLine + Resources.labelParticipantPasscode + NewLine);
            sb.Append(bridge.PassCode + NewLine);
            if (!string.IsNullOrEmpty(bridge.WebCollaborationUrl))
            {
                sb.Append(NewLine + Resources.labelWebCollaboration + NewLine);
                sb.Append(bridge.WebCollaborationUrl.Replace("&", "&amp;"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns whether the add conference details dynamic menu should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsMultipleAddConferenceDetailsVisible(Office.IRibbonControl control)
        {
            // The multi-bridge menu appears only with two or more bridges. Exactly one bridge uses
            // the single button instead, so the two are never shown together.
            bool visible = false;
            try
            {
                ConferenceConfiguration conferenceConfig = ApplicationConfiguration.UserConferenceDetails;
                if (conferenceConfig != null && conferenceConfig.ConferenceBridges.Count > 1)
                {
                    visible = IsAddConferenceDetailsEnabled(GetAppointmentItem(control));
                }
            }
            catch (Exception ex)
            {
                logger.Error("IsMultipleAddConferenceDetailsVisible failure.", ex);
            }
            return visible;
        }

        /// <summary>
        /// Returns whether the add conference details control should be enabled or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsAddConferenceDetailsEnabled(Office.IRibbonControl control)
        {
            bool visible = false;
            try
            {
                ConferenceConfiguration conferenceConfig = ApplicationConfiguration.UserConferenceDetails;
                /* disable add conference task pane entirely if more than one 
                 * bridge for bridge selection control */
                if (conferenceConfig != null && conferenceConfig.ConferenceBridges.Count == 1)
                {
                    visible = IsAddConferenceDetailsEnabled(GetAppointmentItem(control));
                }
            }
            catch (Exception ex)
            {
                logger.Error("IsAddConferenceDetailsEnabled failure.", ex);
            }
            return visible;
        }

        /// <summary>
        /// Returns whether the add conference details button should be visible or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsAddConferenceDetailsVisible(Office.IRibbonControl control)
        {
            // Visibility and enablement share one rule, so the button is hidden whenever it would
            // be disabled.
            return IsAddConferenceDetailsEnabled(control);
        }

        /// <summary>
        /// Returns the proper label for the add conference details control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetAddConferenceDetailsLabel(Office.IRibbonControl control)
        {
            return Resources.addConferenceDetailsBtn;
        }

        /// <summary>
        /// Returns the super tip for the add conference details control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetAddConferenceDetailsSupertip(Office.IRibbonControl control)
        {
            return Resources.addConferenceDetailsSuperTip;
        }

        /// <summary>
        /// Handles the add conference details on action for the selected bridge from control.
        /// </summary>
        /// <param name="control"></param>
        public void OnAddConferenceDetailsButtonAction(Office.IRibbonControl control)
        {
            try
            {
                if (control != null)
                {
                    Outlook.AppointmentItem ai = GetAppointmentItem(control);
                    ConferenceConfiguration conferenceConfig = ApplicationConfiguration.UserConferenceDetails;
                    // The tag holds the zero-based bridge index written by
                    // GetMultipleAddConferenceDetailsContent. An empty tag means the single-bridge
                    // button, so the index is 0. A non-numeric tag throws, and the catch below
                    // logs it.
                    int index = string.IsNullOrEmpty(control.Tag) ? 0 : int.Parse(control.Tag);
                    // When index equals Count, the indexer below throws. That exception is caught
                    // and logged, and the location stays unchanged.
                    if (ai != null && conferenceConfig != null && conferenceConfig.ConferenceBridges.Count >= index)
                    {
                        string confData = OutlookConferenceItem.BuildConferenceDataForLocation(conferenceConfig.ConferenceBridges[index]);
                        if (!string.IsNullOrEmpty(confData))
                        {
                            ai.Location = confData;
                            // Invalidate makes the ribbon query every callback again. Now that the
                            // location is filled, the add controls hide and the join controls
                            // re-evaluate.
                            ribbon.Invalidate();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to add location to appointment.", ex);
            }
        }

        /// <summary>
        /// Returns an image (graphic representation of a joined conference) for the specified controls icon.
        /// </summary>
        /// <param name="control">
        /// The contextual control calling for an image
        /// </param>
        /// <returns>
        /// An IPictureDisp containing the graphic
        /// </returns>
        public stdole.IPictureDisp GetConferenceImage(Office.IRibbonControl control)
        {
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.conference);
        }

        /// <summary>
        /// Returns an image (graphic representation of a joined conference) for the specified controls icon.
        /// </summary>
        /// <param name="control">
        /// The contextual control calling for an image
        /// </param>
        /// <returns>
        /// An IPictureDisp containing the graphic
        /// </returns>
        public stdole.IPictureDisp GetConferenceMenuImage(Office.IRibbonControl control)
        {
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.conferencebutton);
        }

        /// <summary>
        /// Returns an image (graphic representation of an outbound call) for the specified controls icon.
        /// </summary>
        /// <param name="control">
        /// The contextual control calling for an image
        /// </param>
        /// <returns>
        /// An IPictureDisp containing the graphic
        /// </returns>
        public stdole.IPictureDisp GetMakeCallImage(Office.IRibbonControl control)
        {
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecall);
        }

        /// <summary>
        /// Returns an image (graphic representation of an outbound call) for the specified controls icon.
        /// </summary>
        /// <param name="control">
        /// The contextual control calling for an image
        /// </param>
        /// <returns>
        /// An IPictureDisp containing the graphic
        /// </returns>
        public stdole.IPictureDisp GetMakeCallMenuImage(Office.IRibbonControl control)
        {
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecallmenu);
        }

        /// <summary>
        /// Looks for an embedded resource with the given name in this assembly, then loads it into a string.
        /// This method assumes that it is looking for a text resource, and will not load other binary resources like images.
        /// </summary>
        /// <returns>A string containing the resource</returns>
        private static string GetResourceText(string resourceName)
        {
            string text = string.Empty;
            Assembly assem = Assembly.GetExecutingAssembly();
            string[] resourceNames = assem.GetManifestResourceNames();

            for (int i = 0; i < resourceNames.Length; i++)
            {
                // Resource names are matched ignoring case. The first match is read, and a missing
                // or empty resource is logged and returns an empty string.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(assem.GetManifestResourceStream(resourceNames[i])))
                    {

                        if (resourceReader != null)
                        {
                            text = resourceReader.ReadToEnd();
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(text))
            {
                logger.Error("Failed to open custom UI definition:" + resourceName);
            }

            return text;
        }

        /// <summary>
        /// Determines whether the email address of the sender of the current selected item is the current user or not.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private bool IsSenderCurrentUser(Office.IRibbonControl control)
        {
            bool isCurrent = false;
            if (control != null && control.Context != null && control.Context is Outlook.Inspector)
            {
                isCurrent = OutlookAddinCommon.IsSenderCurrentUser((control.Context as Outlook.Inspector).CurrentItem, AddIn.Application);
            }
            return isCurrent;
        }

    }

}
