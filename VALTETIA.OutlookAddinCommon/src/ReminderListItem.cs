/*
 * Turns one Outlook reminder into a list-view row for the appointment, task, mail or contact it
 * points at. The constructor stores the reminder and fills the row from that item in BuildDetails:
 * caption, icon, subject, detail text, a relative due-time column and, where it can, a call or
 * conference action. It then builds that item type's context menu. UpdateDueTime later rewrites
 * only the due-time column, and OpenItem, Snooze and Dismiss pass straight through to Outlook. For
 * tasks, flagged mail and contacts, the deadline is 17:00 on the due date, or the reminder time
 * when Outlook reports no due date.
 */
using Language = VALTETIA.Languages.Properties.Resources;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinCommon
{
    public class ReminderListItem : System.Windows.Forms.ListViewItem
    {
        /// <summary>
        /// ReminderItem must be set before BuildDetails and BuildContextMenu, since both read it. A
        /// null addin is allowed: mail and contact rows then get no CalledParty and keep
        /// ReminderAction.None.
        /// </summary>
        public ReminderListItem(Microsoft.Office.Interop.Outlook.Reminder reminder, OutlookAddinCommon addin)
        {
            if (reminder == null)
            {
                throw new ArgumentNullException("reminder");
            }

            ReminderItem = reminder;
            BuildDetails(addin);
            ContextMenu = BuildContextMenu();
         
        }

        public Microsoft.Office.Interop.Outlook.Reminder ReminderItem
        {
            get;
            private set;
        }

        public String Subject
        {
            get;
            private set;
        }

        public String Details
        {
            get;
            private set;
        }

        public DateTime Due
        {
            get;
            private set;
        }

        public CalledParty CalledParty
        {
            get;
            private set;
        }

        public String WebCollaborationUrl
        {
            get;
            private set;
        }

        public ReminderAction ReminderAction
        {
            get;
            private set;
        }

        public Image Image
        {
            get;
            private set;
        }

        /// <summary>
        /// Keeps the sub-item that BuildDetails added, so UpdateDueTime can change its text without
        /// adding columns. It stays null for item types BuildDetails does not handle, which makes
        /// UpdateDueTime do nothing.
        /// </summary>
        private ListViewItem.ListViewSubItem DueSubItem
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the reminder has no attached item, not an empty list.
        /// </summary>
        public List<ToolStripItem> ContextMenu
        {
            get;
            private set;
        }

        // UI Helpers
        ToolStripMenuItem CreateMenuItem(String label, EventHandler ev)
        {
            // The label is both the name and the text, and the fixed 152x22 size is applied to
            // every entry.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = label;
            item.Size = new System.Drawing.Size(152, 22);
            item.Text = label;
            item.Click += ev;
            return item;
        }
        List<ToolStripItem> BuildContextMenu()
        {
            // Appointments, and any type not tested below, get only the Open entry.
            List<ToolStripItem> menu = null;

            if (ReminderItem.Item != null)
            {
                menu = new List<ToolStripItem>();
                menu.Add(CreateMenuItem(Language.menuOpen, (object s, EventArgs e) => { OpenItem(); }));

                if (ReminderItem.Item is TaskItem)
                {
                    TaskItem ti = ReminderItem.Item as TaskItem;
                    menu.Add(new ToolStripSeparator());

                    // The lambdas capture the typed item, so each click acts on the Outlook object
                    // that was current when the menu was built.
                    menu.Add(CreateMenuItem(Language.menuMarkComplete, (object s, EventArgs e) => { ti.MarkComplete(); }));
                    menu.Add(CreateMenuItem(Language.menuDeleteTask, (object s, EventArgs e) => { ti.Delete(); }));
                }
                else if (ReminderItem.Item is MailItem)
                {
                    MailItem mi = ReminderItem.Item as MailItem;
                    menu.Add(new ToolStripSeparator());

                    // Completing a flagged mail stamps the completion time, turns its reminder off
                    // and saves. Without Save the change would not persist in Outlook.
                    menu.Add(CreateMenuItem(Language.menuMarkComplete, (object s, EventArgs e) => { mi.TaskCompletedDate = DateTime.Now; mi.ReminderSet = false; mi.Save(); }));
                    menu.Add(CreateMenuItem(Language.menuClearFlag, (object s, EventArgs e) => { mi.ClearTaskFlag(); mi.ReminderSet = false; mi.Save(); }));
                }
                else if (ReminderItem.Item is ContactItem)
                {
                    ContactItem ci = ReminderItem.Item as ContactItem;
                    menu.Add(new ToolStripSeparator());

                    menu.Add(CreateMenuItem(Language.menuMarkComplete, (object s, EventArgs e) => { ci.TaskCompletedDate = DateTime.Now; ci.ReminderSet = false; ci.Save(); }));
                    menu.Add(CreateMenuItem(Language.menuClearFlag, (object s, EventArgs e) => { ci.ClearTaskFlag(); ci.ReminderSet = false; ci.Save(); }));
                }
            }

            return menu;
        }
        /// <summary>
        /// Returns text relative to now, such as "now", a count of minutes, hours, days or weeks,
        /// or that text wrapped in the overdue format when the time has passed.
        /// </summary>
        String DueInTime(DateTime start)
        {
            String result = String.Empty;
            DateTime now = DateTime.Now;
            // Duration makes the span positive, so past and future times share one scale, and
            // direction is decided only at the end.
            TimeSpan span = (start - now).Duration();

            // Anything under 59 seconds either way reads as due now and skips the overdue wording.
            if (span < TimeSpan.FromSeconds(59))
            {
                result = Language.dueNow;
            }
            else
            {
                // 15 minutes ago
                // now
                // 15 minutes
                // 5 hours
                // 2 days
                // 3 weeks
                // etc.

                String suffix = String.Empty;
                if (span.TotalDays < 1)
                {
                    if (span.TotalHours < 1)
                    {
                        // Convert.ToInt32 rounds to nearest, with halves to even. So 1.4 minutes
                        // gives 1, the singular text, while 90 seconds (1.5) gives 2 minutes.
                        // Values near an hour, such as 59.7 minutes, round to 60 and still use the
                        // minutes format.
                        if (Convert.ToInt32(span.TotalMinutes) > 1)
                        {
                            suffix = String.Format(Language.dueMinutesFormat, Convert.ToInt32(span.TotalMinutes));
                        }
                        else
                        {
                            suffix = Language.dueMinute;
                        }
                    }
                    else
                    {
                        // Hours round the same way. For example, 1.4 hours shows the singular and
                        // 23.6 hours shows 24 hours.
                        if (Convert.ToInt32(span.TotalHours) > 1)
                        {
                            suffix = String.Format(Language.dueHoursFormat, Convert.ToInt32(span.TotalHours));
                        }
                        else
                        {
                            suffix = Language.dueHour;
                        }
                    }
                }
                else if (Convert.ToInt32(span.TotalDays) == 1)
                {
                    suffix = Language.dueDay;
                }
                else if (Convert.ToInt32(span.TotalDays) < 7)
                {
                    suffix = String.Format(Language.dueDaysFormat, Convert.ToInt32(span.TotalDays));
                }
                else if (Convert.ToInt32(span.TotalDays / 7) == 1)
                {
                    // Below 10.5 days, TotalDays / 7 rounds to 1, which takes the singular text.
                    suffix = Language.dueWeek;
                }
                else
                {
                    // Weeks are rounded from TotalDays / 7. For example, 11 days gives 1.57, which
                    // rounds to 2 weeks.
                    suffix = String.Format(Language.dueWeeksFormat, Convert.ToInt32(span.TotalDays/7));
                }

                // Compares the real times, not the span, so only past times get the overdue
                // wrapper.
                if (start < now)
                {
                    result = String.Format(Language.overdueFormat, suffix);
                }
                else
                {
                    result = suffix;
                }
            }

            return result;
        }
        /// <summary>
        /// Moves a date to 17:00 on the same day and keeps its Kind. The year stays the same, so an
        /// Outlook no-date value is still recognised afterwards.
        /// </summary>
        DateTime DueEndOfDay(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, 17, 0, 0, 0, dt.Kind);
        }
        private void BuildDetails(OutlookAddinCommon addin)
        {
            // ReminderAction starts at None and changes only for conference appointments, or for
            // mail and contacts whose called party has contacts.
            this.Text = ReminderItem.Caption;
            this.ReminderAction = ReminderAction.None;

            ///////////
            // Appointment
            if (ReminderItem.Item is AppointmentItem)
            {
                AppointmentItem appt = ReminderItem.Item as AppointmentItem;
                ImageIndex = 0;
                Image = Properties.Resources.meeting;

                Subject = appt.Subject;
                Details = String.Format(Language.lbStartTimeFormat, appt.Start.ToString("f")) + Environment.NewLine + String.Format(Language.lbLocationFormat, appt.Location);
                DueSubItem = SubItems.Add(DueInTime(appt.Start));


                // A null result leaves CalledParty and WebCollaborationUrl unset and the action at
                // None.
                OutlookConferenceItem conf = OutlookConferenceItem.Create(appt, true);
                if (conf != null)
                {
                    CalledParty = conf.ConferenceParty;
                    // The host flag chooses between hosting and joining the conference.
                    ReminderAction = (conf.IsHost) ? ReminderAction.HostConference : ReminderAction.JoinConference;
                    WebCollaborationUrl = conf.WebCollaborationUrl;
                }

                Due = appt.Start;
            }
            ////////////
            // Task
            else if (ReminderItem.Item is TaskItem)
            {
                ImageIndex = 1;
                Image = Properties.Resources.task;

                TaskItem task = ReminderItem.Item as TaskItem;
                Subject = task.Subject;

                // The task deadline is shifted to 17:00 before the no-date test, which only looks
                // at year, month and day.
                DateTime deadline = DueEndOfDay(task.DueDate);
                if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                {
                    deadline = task.ReminderTime;
                }

                Details = String.Format(Language.lbTaskDueFormat, deadline.ToString("f"));
                DueSubItem = SubItems.Add(DueInTime(deadline));
                Due = deadline;

                // No Calling for Tasks
            }
            /////////////
            // Mail?
            else if (ReminderItem.Item is MailItem)
            {
                ImageIndex = 2;
                Image = Properties.Resources.mail;

                MailItem mail = ReminderItem.Item as MailItem;

                DateTime deadline = DueEndOfDay(mail.TaskDueDate);
                if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                {
                    deadline = mail.ReminderTime;
                }

                // With no flag request, the action text is the task subject and the row subject is
                // the mail subject. With a flag request, the flag text is the action and the task
                // subject becomes the row subject.
                String action = (String.IsNullOrEmpty(mail.FlagRequest)) ? mail.TaskSubject : mail.FlagRequest;
                Subject = (String.IsNullOrEmpty(mail.FlagRequest)) ? mail.Subject : mail.TaskSubject;
                Details = String.Format(Language.formatTaskAction, action, deadline.ToString("f"));
                DueSubItem = SubItems.Add(DueInTime(deadline));

                if (addin != null)
                {
                    CalledParty = addin.GetCalledPartyFromOutlookObject(ReminderItem.Item);
                    // A party found with zero contacts is kept as CalledParty, but the action
                    // stays None.
                    if (CalledParty != null && CalledParty.Contacts.Count > 0)
                    {
                        this.ReminderAction = ReminderAction.CallContact;
                    }
                }

                Due = deadline;
            }
            //////////////
            // Contact?
            else if (ReminderItem.Item is ContactItem)
            {
                ImageIndex = 3;
                Image = Properties.Resources.contact;

                ContactItem contact = ReminderItem.Item as ContactItem;

                Subject = contact.TaskSubject;

                // Contacts take the same deadline path as tasks and mail, using TaskDueDate with
                // ReminderTime as the fallback.
                DateTime deadline = DueEndOfDay(contact.TaskDueDate);
                if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                {
                    deadline = contact.ReminderTime;
                }
                Details = String.Format(Language.lbTaskDueFormat, deadline.ToString("f"));
                DueSubItem = SubItems.Add(DueInTime(deadline));

                if (addin != null)
                {
                    CalledParty = addin.GetCalledPartyFromOutlookObject(ReminderItem.Item);
                    if (CalledParty != null && CalledParty.Contacts.Count > 0)
                    {
                        this.ReminderAction = ReminderAction.CallContact;
                    }
                }

                Due = deadline;
            }
        }

        /// <summary>
        /// Checks the date part only, so the 17:00 time set by DueEndOfDay does not affect the
        /// result.
        /// </summary>
        private bool IsOutlookNullDate(DateTime time)
        {
            return (time.Year == 4501 && time.Month == 1 && time.Day == 1);
        }

        /// <summary>
        /// Recomputes the due text from the live Outlook item, so changed dates show after a
        /// refresh. It must repeat the same deadline rules as BuildDetails for each type, or the
        /// column would disagree with Details and Due.
        /// </summary>
        public void UpdateDueTime()
        {
            
            // Skips rows whose item is gone or whose type never got a due column.
            if (DueSubItem != null && ReminderItem.Item != null)
            {
                if (ReminderItem.Item is AppointmentItem)
                {
                    AppointmentItem appt = ReminderItem.Item as AppointmentItem;
                    DueSubItem.Text = DueInTime(appt.Start);
                }
                else if (ReminderItem.Item is TaskItem)
                {
                    TaskItem task = ReminderItem.Item as TaskItem;
                    DateTime deadline = DueEndOfDay(task.DueDate);
                    if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                    {
                        deadline = task.ReminderTime;
                    }
                    DueSubItem.Text = DueInTime(deadline);
                }
                else if (ReminderItem.Item is MailItem)
                {
                    MailItem mail = ReminderItem.Item as MailItem;

                    DateTime deadline = DueEndOfDay(mail.TaskDueDate);
                    if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                    {
                        deadline = mail.ReminderTime;
                    }

                    DueSubItem.Text = DueInTime(deadline);
                }
                else if (ReminderItem.Item is ContactItem)
                {
                    ContactItem contact = ReminderItem.Item as ContactItem;

                    DateTime deadline = DueEndOfDay(contact.TaskDueDate);
                    if (IsOutlookNullDate(deadline)) // there's no due date, use the reminder time
                    {
                        deadline = contact.ReminderTime;
                    }

                    DueSubItem.Text = DueInTime(deadline);
                }
            }
        }
        public void OpenItem()
        {
            if (ReminderItem.Item is AppointmentItem)
            {
                AppointmentItem appt = ReminderItem.Item as AppointmentItem;
                // Missing.Value leaves Display's optional modal argument at its default. Item
                // types not listed here open nothing.
                appt.Display(System.Reflection.Missing.Value);
            }
            else if (ReminderItem.Item is TaskItem)
            {
                TaskItem ti = ReminderItem.Item as TaskItem;
                ti.Display(System.Reflection.Missing.Value);
            }
            else if (ReminderItem.Item is MailItem)
            {
                MailItem mi = ReminderItem.Item as MailItem;
                mi.Display(System.Reflection.Missing.Value);
            }
            else if (ReminderItem.Item is ContactItem)
            {
                ContactItem ci = ReminderItem.Item as ContactItem;
                ci.Display(System.Reflection.Missing.Value);
            }
        }
        /// <summary>
        /// Passes the minute count straight to Outlook's snooze. The default is 5 minutes.
        /// </summary>
        public void Snooze(long minutes = 5)
        {
            ReminderItem.Snooze(minutes);
        }
        public void Dismiss()
        {
            // Dismiss acts on the Outlook reminder itself. This row is not removed from its list
            // here.
            ReminderItem.Dismiss();
        }
    }
}
