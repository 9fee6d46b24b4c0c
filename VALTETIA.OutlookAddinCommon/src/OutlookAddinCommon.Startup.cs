using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// The add-in's start: what Outlook's load of the add-in wires up.
    /// </summary>
    public partial class OutlookAddinCommon
    {
        /// <summary>
        /// Registers the Office configuration, logs unhandled exceptions, cleans the ribbon state
        /// of closed inspectors, takes over the reminders and the item context menu, and offers
        /// the conference details wizard (it shows only once per user).
        /// </summary>
        public void Startup(object sender, EventArgs e)
        {
            OfficeConfiguration.Register();
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            inspectors = Application.Inspectors;
            inspectors.NewInspector += OnNewInspector;

            reminderManager = new ReminderManager(this);

            Application.ItemContextMenuDisplay += OnContextMenuDisplay;

            conferenceWizard = new ConferenceDetailsConfigWizard(Application);
            conferenceWizard.FormClosed += OnConferenceWizardClosed;
            conferenceWizard.DisplayWizard();
        }

        private void OnNewInspector(Inspector inspector)
        {
            ((InspectorEvents_10_Event)inspector).Close += () =>
            {
                if (customUI != null)
                {
                    customUI.Clean(inspector);
                }
            };
        }

        /// <summary>
        /// Adds one "Call ..." entry per number of the item's contact or sender; the entry's Tag is
        /// "label|uri" for OnActionClick.
        /// </summary>
        private void BuildCallContactMenuItem(object item, CommandBar commandBar)
        {
            CalledParty calledParty = GetCalledPartyFromOutlookObject(item);
            if (calledParty != null)
            {
                foreach (ContactNumber contact in calledParty.Contacts)
                {
                    CommandBarButton button = (CommandBarButton)commandBar.Controls.Add(MsoControlType.msoControlButton,
                        Type.Missing, Type.Missing, Type.Missing, true);
                    button.Caption = string.Format(Languages.Properties.Resources.quickCallFormat, contact);
                    button.Tag = contact + "|" + contact.Uri;
                    button.Click += OnActionClick;
                }
            }
        }
    }
}
