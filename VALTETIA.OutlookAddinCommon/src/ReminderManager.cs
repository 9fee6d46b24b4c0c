/*
 * Replaces Outlook's own reminder window with the add-in's ReminderForm. Before Outlook shows a
 * reminder, its display is cancelled. A single ReminderForm is then created if none is open and
 * refreshed from the stored Reminders collection. Add, change and remove events only refresh a
 * form that is already open. Each handler catches and logs exceptions, so none propagate back into
 * the Outlook event.
 */
using System;
using System.Reflection;
using log4net;
using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
    public class ReminderManager
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ReminderForm reminderForm;

        private OutlookAddinCommon outlookAddIn;

        private Reminders reminderCollection;

        /// <summary>
        /// Takes over Outlook's reminders for the add-in: its reminder collection's show, add,
        /// change and remove events.
        /// </summary>
        public ReminderManager(OutlookAddinCommon addIn)
        {
            outlookAddIn = addIn;
            // The same collection whose events are hooked here is the one later passed to the form
            // on every refresh.
            reminderCollection = addIn.Application.Reminders;
            reminderCollection.BeforeReminderShow += OnBeforeReminderShow;
            reminderCollection.ReminderAdd += OnReminderAdd;
            reminderCollection.ReminderChange += OnReminderChange;
            reminderCollection.ReminderRemove += OnReminderRemove;
        }

        private void SetupReminderForm()
        {
            if (reminderForm == null)
            {
                reminderForm = new ReminderForm(outlookAddIn);
                // Closing the form clears the field, so the next reminder show builds a fresh one;
                // until then add, change and remove events change nothing.
                reminderForm.FormClosed += (s, a) => reminderForm = null;
            }
        }

        private void UpdateReminderWindow()
        {
            if (reminderForm != null)
            {
                reminderForm.UpdateReminderWindow(reminderCollection);
            }
        }

        private void OnBeforeReminderShow(ref bool cancel)
        {
            try
            {
                // Cancel is set before any other work, so Outlook's window stays suppressed even
                // if creating or updating the form throws.
                cancel = true;
                //Don't want Outlook to handle this, so cancel

                SetupReminderForm();//Create form if required
                UpdateReminderWindow();
            }
            catch (System.Exception ex)
            {
                logger.Error("OnBeforeReminderShow exception.", ex);
            }
        }

        private void OnReminderRemove()
        {
            try
            {
                UpdateReminderWindow();
            }
            catch (System.Exception ex)
            {
                logger.Error("OnReminderRemove exception.", ex);
            }
        }

        private void OnReminderChange(Reminder reminderObject)
        {
            try
            {
                UpdateReminderWindow();
            }
            catch (System.Exception ex)
            {
                logger.Error("OnReminderChange exception.", ex);
            }
        }

        private void OnReminderAdd(Reminder reminderObject)
        {
            try
            {
                UpdateReminderWindow();
            }
            catch (System.Exception ex)
            {
                logger.Error("OnReminderAdd exception.", ex);
            }

        }
    }
}
