/*
 * Shows the visible Outlook reminders in a non-activating window and lets the user open, snooze or
 * dismiss them, or call or join a conference from the selected one. External code calls
 * UpdateReminderWindow with Outlook's reminder collection. That call queues work to the form's
 * thread, which keeps only the visible reminders, shows the window without taking focus and
 * assigns them to Reminders. The Reminders setter rebuilds the sorted list view and selects the
 * top row, and that selection drives the detail labels, the action button and the context menu. A
 * one-minute timer refreshes each row's due time until the form starts closing, and the buttons
 * pass the selected rows to ReminderListItem or hand a URI to Dispatcher.
 */
using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.Languages;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OutlookAddinCommon.Properties;
using VALTETIA.UserControls;
using log4net;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// A form can be reused: each UpdateReminderWindow call replaces its whole list, and the form
    /// closes itself when nothing is left to show.
    /// </summary>
    public class ReminderForm : Form
    {
        /// <summary>
        /// Ordered from shortest to longest because the combo box lists them in this order and
        /// index 0 is the default. The array is static, so its display text is formatted once for
        /// the type and shared by every form instance. Each TimeSpan becomes whole minutes in
        /// SnoozeElement, for example 12 hours gives 720 and 2 weeks gives 20160.
        /// </summary>
        private static readonly SnoozeElement[] snoozeElements = new[]
            {
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueMinutesFormat, 5), new TimeSpan (0, 0, 5, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueMinutesFormat, 10), new TimeSpan (0, 0, 10, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueMinutesFormat, 15), new TimeSpan (0, 0, 15, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueMinutesFormat, 30), new TimeSpan (0, 0, 30, 0)),
                new SnoozeElement(Languages.Properties.Resources.dueHour, new TimeSpan (0, 1, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueHoursFormat, 2), new TimeSpan (0, 2, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueHoursFormat, 4), new TimeSpan (0, 4, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueHoursFormat, 8), new TimeSpan (0, 8, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueDaysFormat, 0.5), new TimeSpan (0, 12, 0, 0)),
                new SnoozeElement(Languages.Properties.Resources.dueDay, new TimeSpan (1, 0, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueDaysFormat, 2), new TimeSpan (2, 0, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueDaysFormat, 3), new TimeSpan (3, 0, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueDaysFormat, 4), new TimeSpan (4, 0, 0, 0)),
                new SnoozeElement(Languages.Properties.Resources.dueWeek, new TimeSpan (7, 0, 0, 0)),
                new SnoozeElement(string.Format (Languages.Properties.Resources.dueWeeksFormat, 2), new TimeSpan (14, 0, 0, 0))
            };

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Win32 SW_SHOWNOACTIVATE, which shows the window without activating it.
        /// </summary>
        private const int SwShowNoActivate = 4;
        /// <summary>
        /// Win32 HWND_TOP, which places the window at the top of the Z order.
        /// </summary>
        private const int HwndTop = 0;
        /// <summary>
        /// Win32 SWP_NOACTIVATE, which keeps SetWindowPos from activating the window.
        /// </summary>
        private const uint SwpNoActivate = 0x0010;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listViewReminders;
        private System.Windows.Forms.ImageList reminderImageList;
        private System.Windows.Forms.ColumnHeader headerSubject;
        private System.Windows.Forms.ColumnHeader headerDue;
        private System.Windows.Forms.PictureBox pbReminderType;
        private System.Windows.Forms.Label lbSubject;
        private System.Windows.Forms.Label lbReminderInfo;
        private System.Windows.Forms.Button btDismissAll;
        private System.Windows.Forms.Button btOpenItem;
        private System.Windows.Forms.Button btDismiss;
        private System.Windows.Forms.Label lbSnooze;
        private System.Windows.Forms.ComboBox cbSnoozeTimes;
        private System.Windows.Forms.Button btSnooze;
        private System.Windows.Forms.ToolTip reminderTooltip;
        private VALTETIA.UserControls.ExTableLayoutPanel tlpSnoozeItems;
        private VALTETIA.UserControls.ExTableLayoutPanel tlpActionItems;
        private VALTETIA.UserControls.SplitButton btAction;
        private System.Windows.Forms.ContextMenuStrip reminderContextMenu;
        private System.Windows.Forms.Timer reminderUpdateTimer;
        /// <summary>
        /// Backing list for Reminders; the list view rows are built from it but hold their own
        /// ReminderListItem wrappers.
        /// </summary>
        private List<Reminder> reminders;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// The language pack is set up before any resource strings are read, and the localized
        /// texts overwrite the designer's placeholders after InitializeComponent has created the
        /// controls.
        /// </summary>
        public ReminderForm(OutlookAddinCommon addin)
        {
            AddIn = addin;

            // Set up languages.
            LangUtils.SetupLanguagePack();

            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();

            // Clears the designer's sample text so the title and detail labels stay blank until a
            // reminder is selected.
            Text = lbSubject.Text = lbReminderInfo.Text = string.Empty;
            headerSubject.Text = Languages.Properties.Resources.reminderHeaderSubject;
            headerDue.Text = Languages.Properties.Resources.reminderHeaderDue;
            btDismiss.Text = Languages.Properties.Resources.btDismissReminder;
            btDismissAll.Text = Languages.Properties.Resources.btDismissAllReminders;
            btOpenItem.Text = Languages.Properties.Resources.btOpenReminderItem;
            btSnooze.Text = Languages.Properties.Resources.btSnoozeReminder;
            lbSnooze.Text = Languages.Properties.Resources.lbSnoozeReminder;

            // The combo box shows each element through SnoozeElement.ToString, and OnSnoozeClick
            // casts the selected item back to read its minutes.
            cbSnoozeTimes.Items.AddRange(snoozeElements);
            cbSnoozeTimes.SelectedIndex = 0;   // Default to 5 minutes.

            listViewReminders.SelectedIndexChanged += OnSelectedIndexChanged;
            listViewReminders.DoubleClick += OnDoubleClick;
            reminderContextMenu.Opening += OnReminderContextMenuOpening;

            // The timer is not added to components, so it is stopped explicitly in
            // OnReminderFormFormClosing.
            reminderUpdateTimer = new System.Windows.Forms.Timer();
            reminderUpdateTimer.Interval = 60000;   // 1 minute.
            reminderUpdateTimer.Tick += OnReminderUpdateTimerTick;

            this.FormClosing += OnReminderFormFormClosing;
            reminderUpdateTimer.Start();

            // Reading Handle creates the window on the thread that creates the form, the one with
            // the message loop, so UpdateReminderWindow can queue to it from any thread.
            var handle = this.Handle;
        }

        /// <summary>
        /// Passed to every ReminderListItem that BuildReminderList creates.
        /// </summary>
        private OutlookAddinCommon AddIn { get; set; }

        /// <summary>
        /// Assigning a list always rebuilds the list view, and assigning null or an empty list
        /// closes the form.
        /// </summary>
        public List<Reminder> Reminders
        {
            get
            {
                return reminders;
            }
            set
            {
                reminders = value;
                BuildReminderList();
            }
        }

        /// <summary>
        /// Builds a list of Reminders to be displayed
        /// </summary>
        private void BuildReminderList ()
        {
            // Each reminder is wrapped in a ReminderListItem. A reminder that fails to wrap is
            // logged and skipped, so one bad item does not hide the others. If no row survives,
            // the form closes instead of showing an empty list.
            listViewReminders.Items.Clear();
            if (Reminders != null && Reminders.Count > 0)
            {
                // Add the rows to the list view.
                foreach (Reminder reminder in Reminders)
                {
                    try
                    {
                        listViewReminders.Items.Add(new ReminderListItem(reminder, AddIn));
                    }
                    catch (System.Exception e)
                    {
                        logger.Error("Failed to add reminder item.", e);
                    }
                }

                // Was there anything in the list to show?
                if (listViewReminders.Items.Count > 0)
                {
                    // Sort by due date/time.
                    listViewReminders.ListViewItemSorter = new ReminderListItemComparer();
                    listViewReminders.Sort();

                    // Select the top item.
                    listViewReminders.Items[0].Selected = true;

                    // Tweak the form title.
                    if (listViewReminders.Items.Count == 1)
                    {
                        // With three rows, for example, the title becomes titleReminderFormat
                        // formatted with 3.
                        Text = Languages.Properties.Resources.titleReminder;
                    }
                    else
                    {
                        Text = string.Format(Languages.Properties.Resources.titleReminderFormat, listViewReminders.Items.Count);
                    }
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Only a single selection is opened on double-click, whereas the Open Item button opens
        /// every selected row.
        /// </summary>
        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (listViewReminders.SelectedIndices.Count == 1)
            {
                ((ReminderListItem)listViewReminders.SelectedItems[0]).OpenItem();
            }
        }
        
        /// <summary>
        /// Dismiss All is also disabled with no selection, even though it acts on every row. Detail
        /// controls appear only for exactly one selected row; for zero or several rows the info
        /// label shows the count instead.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Only enable action buttons if reminder(s) are selected.
            btSnooze.Enabled = btOpenItem.Enabled = btDismissAll.Enabled = btDismiss.Enabled = cbSnoozeTimes.Enabled = !(listViewReminders.SelectedItems.Count == 0);

            if (listViewReminders.SelectedItems.Count == 1)
            {
                // Every row added by BuildReminderList is a ReminderListItem, so this cast finds
                // one.
                ReminderListItem selectedItem = listViewReminders.SelectedItems[0] as ReminderListItem;

                // Show the other controls.
                pbReminderType.Visible = true;
                pbReminderType.Image = selectedItem.Image;
                lbSubject.Visible = true;

                // Show the subject and any notes/info.
                lbSubject.Text = selectedItem.Subject;
                lbReminderInfo.Text = selectedItem.Details;

                SetupActionButton(selectedItem);
            }
            else
            {
                // Hide the other controls.
                pbReminderType.Visible = false;
                lbSubject.Visible = false;
                btAction.Visible = false;
                lbReminderInfo.Text = string.Format(Languages.Properties.Resources.lbSelectedRemindersFormat, listViewReminders.SelectedItems.Count);
            }
        }

        /// <summary>
        /// The menu is rebuilt from the selected item on every opening. Opening is cancelled unless
        /// exactly one row is selected and it supplies at least one menu entry.
        /// </summary>
        private void OnReminderContextMenuOpening(object sender, CancelEventArgs e)
        {
            reminderContextMenu.Items.Clear();

            if (listViewReminders.SelectedItems.Count == 1)
            {
                ReminderListItem selectedItem = listViewReminders.SelectedItems[0] as ReminderListItem;
                List<ToolStripItem> contextMenuItems = selectedItem.ContextMenu;

                if (contextMenuItems != null && contextMenuItems.Count > 0)
                {
                    reminderContextMenu.Items.AddRange(contextMenuItems.ToArray());
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Configures btAction for one reminder: its image, its tooltip, and either a drop-down of
        /// choices or a single URI in Tag for OnActionButtonClick.
        /// </summary>
        private void SetupActionButton (ReminderListItem reminderItem)
        {
            // This disposes and clears the menu left from the previously selected reminder before
            // this one's choices are built.
            if (btAction.SplitMenuStrip != null)
            {
                // The split menu is created anew for each selection, so the old one is disposed
                // before it is dropped.
                btAction.SplitMenuStrip.Dispose();
            }
            btAction.SplitMenuStrip = null;   // Remove any previous context menu.

            if (reminderItem != null)
            {
                CalledParty calledParty = reminderItem.CalledParty;
                string webCollaborationUrl = reminderItem.WebCollaborationUrl;
                // This is true only when there is a URL and no contact numbers, the one case where
                // the web link is the button's sole action.
                bool hasWebCollaborationUrl = !string.IsNullOrEmpty(webCollaborationUrl) && (calledParty == null || calledParty.Contacts == null || calledParty.Contacts.Count == 0);

                // Check to see if we need to configure an action button.
                switch (reminderItem.ReminderAction)
                {
                    // This case reads calledParty.DisplayName, so it expects the item to supply a
                    // called party.
                    case ReminderAction.CallContact: // Call contact.
                    {
                        btAction.Visible = true;        // Show the action button.
                        btAction.Image = Resources.makecallmenu;
                        reminderTooltip.SetToolTip(btAction, string.Format(Languages.Properties.Resources.quickCallFormat, calledParty.DisplayName));
                        break;
                    }
                    case ReminderAction.HostConference:
                    case ReminderAction.JoinConference:
                    {
                        btAction.Visible = true;        // Show the action button.
                        btAction.Image = Resources.conferencebutton;
                        // The web collaboration text takes priority; otherwise the tooltip depends
                        // on whether the user joins or hosts.
                        reminderTooltip.SetToolTip(btAction, hasWebCollaborationUrl ? Languages.Properties.Resources.conferenceWebCollaboration :
                            (reminderItem.ReminderAction == ReminderAction.JoinConference ? Languages.Properties.Resources.tipClickToJoin : Languages.Properties.Resources.tipClickToHost));
                        break;
                    }
                    case ReminderAction.None:
                    default:
                    {
                        reminderTooltip.SetToolTip(btAction, string.Empty);
                        btAction.Visible = false;
                        break;
                    }
                }

                if (calledParty != null && calledParty.Contacts != null && calledParty.Contacts.Count > 0)
                {
                    // A menu is needed whenever there is more than one choice. For example, two
                    // numbers plus a URL give three entries, while one number with no URL goes
                    // straight into Tag.
                    if (calledParty.Contacts.Count > 1 || calledParty.Contacts.Count == 1 && !string.IsNullOrEmpty(webCollaborationUrl))
                    {
                        ContextMenuStrip actionMenu = new ContextMenuStrip();
                        ToolStripItem item;

                        foreach (ContactNumber contact in calledParty.Contacts)
                        {
                            item = new ToolStripMenuItem();
                            item.Name = item.Text = contact.ToString();
                            // Each menu entry carries its own URI in Tag for
                            // OnActionMenuItemClick.
                            item.Tag = contact.Uri;
                            item.Click += OnActionMenuItemClick;

                            actionMenu.Items.Add(item);
                        }

                        if (!string.IsNullOrEmpty(webCollaborationUrl))
                        {
                            item = new ToolStripMenuItem();
                            item.Name = item.Text = Languages.Properties.Resources.conferenceWebCollaboration;
                            item.Tag = webCollaborationUrl;
                            item.Click += OnActionMenuItemClick;

                            actionMenu.Items.Add(item);
                        }

                        btAction.SplitMenuStrip = actionMenu;
                        // An empty Tag here has no effect on clicks, because a button with a split
                        // menu shows the menu instead of reading Tag.
                        btAction.Tag = string.Empty;
                    }
                    else if (calledParty.Contacts.Count == 1)
                    {
                        // Only one option use it.
                        btAction.Tag = calledParty.Contacts[0].Uri;
                    }
                }
                else if (!string.IsNullOrEmpty(webCollaborationUrl))
                {
                    // With no contact numbers the URL is the only action, so clicking the button
                    // goes straight to it.
                    btAction.Tag = webCollaborationUrl;
                }
            }
        }

        private void OnOpenItemClick(object sender, EventArgs e)
        {
            foreach (ReminderListItem item in listViewReminders.SelectedItems)
            {
                item.OpenItem();
            }
        }

        /// <summary>
        /// Every selected row is snoozed by the same amount, in minutes; the one-hour entry passes
        /// 60.
        /// </summary>
        private void OnSnoozeClick(object sender, EventArgs e)
        {
            SnoozeElement snoozeElement = (SnoozeElement)cbSnoozeTimes.SelectedItem;

            foreach (ReminderListItem item in listViewReminders.SelectedItems)
            {
                item.Snooze(snoozeElement.SnoozeTime);
            }
        }

        private void OnDismissClick(object sender, EventArgs e)
        {
            foreach (ReminderListItem item in listViewReminders.SelectedItems)
            {
                item.Dismiss();
            }
        }

        /// <summary>
        /// This acts on every row in the list, not only the selected ones.
        /// </summary>
        private void OnDismissAllClick(object sender, EventArgs e)
        {
            foreach (ReminderListItem item in listViewReminders.Items)
            {
                item.Dismiss();
            }
        }

        /// <summary>
        /// With a split menu the click only opens the menu; without one, Tag holds the single URI,
        /// and an empty Tag does nothing in PerformActionOnUri.
        /// </summary>
        private void OnActionButtonClick(object sender, EventArgs e)
        {
            if (sender != null && sender is SplitButton)
            {
                SplitButton actionButton = sender as SplitButton;

                if (actionButton.SplitMenuStrip != null)
                {
                    actionButton.ShowContextMenuStrip();
                }
                else
                {
                    PerformActionOnUri((string)actionButton.Tag);
                }
            }
        }

        private void OnActionMenuItemClick(object sender, EventArgs e)
        {
            if (sender != null && sender is ToolStripMenuItem)
            {
                ToolStripMenuItem actionMenuItem = sender as ToolStripMenuItem;
                PerformActionOnUri((string)actionMenuItem.Tag);
            }
        }

        /// <summary>
        /// A URI that WebConference.IsUrl recognizes starts web collaboration; any other non-empty
        /// value is dialled as a call.
        /// </summary>
        private void PerformActionOnUri(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                if (Common.WebConference.IsUrl(uri))
                {
                    Dispatcher.StartWebCollaborationAsync(uri);
                }
                else
                {
                    Dispatcher.MakeCallAsync(uri);
                }
            }
        }

        /// <summary>
        /// A Windows Forms timer ticks on the form's own thread, so the direct call is the usual
        /// path; Invoke covers a call from another thread and waits for the update to finish.
        /// </summary>
        private void OnReminderUpdateTimerTick(object sender, EventArgs e)
        {
            MethodInvoker updater = new MethodInvoker(() =>
                {
                    // Update each of the items.
                    foreach (ReminderListItem item in listViewReminders.Items)
                    {
                        item.UpdateDueTime();
                    }
                });
            if (this.InvokeRequired)
            {
                this.Invoke(updater);
            }
            else
            {
                updater.Invoke();
            }
        }

        /// <summary>
        /// Stopping the timer here ends the per-minute due-time refresh once the form begins to
        /// close.
        /// </summary>
        private void OnReminderFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (reminderUpdateTimer != null)
            {
                reminderUpdateTimer.Stop();
            }
        }
        #endregion

        #region Methods that can be called from external code.
        /// <summary>
        /// This may be called from any thread. BeginInvoke queues the work on the form's thread and
        /// returns without waiting for the list to be rebuilt.
        /// </summary>
        public void UpdateReminderWindow(Reminders reminderCollection)
        {
            MethodInvoker showForm = new MethodInvoker(() =>
                {
                    // Create a basic shallow copy of the reminder collection for us to operate on using just the visible items.
                    var visibleReminders = new List<Microsoft.Office.Interop.Outlook.Reminder>();
                    // Filtering runs inside the queued delegate, so the Outlook collection is read
                    // on the form's thread.
                    foreach (Microsoft.Office.Interop.Outlook.Reminder reminder in reminderCollection)
                    {
                        if (reminder.IsVisible)
                        {
                            visibleReminders.Add(reminder);
                        }
                    }

                    // The window is shown before Reminders is set, so when no reminder is visible,
                    // the setter's Close follows the show.
                    ShowInactiveTopmost(this);
                    this.Reminders = visibleReminders;
                });

            // Make sure the handle has been created before calling invoke.
            if (!this.IsHandleCreated)
            {
                // BeginInvoke needs a window handle, and reading Handle forces it to be created.
                // The constructor already creates it on the form's own thread, so this is not
                // normally reached.
                var handle = this.Handle;
            }
            this.BeginInvoke(showForm);
        }

        /// <summary>
        /// Brings the form into view and to the top of the Z order without activating it, so focus
        /// stays where the user left it. Passing the form's current bounds keeps its position and
        /// size unchanged.
        /// </summary>
        private static void ShowInactiveTopmost(Form form)
        {
            ShowWindow(form.Handle, SwShowNoActivate);
            SetWindowPos(form.Handle.ToInt32(), HwndTop, form.Left, form.Top, form.Width, form.Height, SwpNoActivate);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// components owns the context menu, image list and tooltip that InitializeComponent
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout from the designer. The placeholder texts are replaced in the constructor, and
        /// AcceptButton makes Enter trigger Snooze.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReminderForm));
            this.listViewReminders = new System.Windows.Forms.ListView();
            this.headerSubject = new System.Windows.Forms.ColumnHeader();
            this.headerDue = new System.Windows.Forms.ColumnHeader();
            this.reminderContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.reminderImageList = new System.Windows.Forms.ImageList(this.components);
            this.lbSubject = new System.Windows.Forms.Label();
            this.lbReminderInfo = new System.Windows.Forms.Label();
            this.lbSnooze = new System.Windows.Forms.Label();
            this.reminderTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.pbReminderType = new System.Windows.Forms.PictureBox();
            this.btSnooze = new System.Windows.Forms.Button();
            this.tlpActionItems = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btDismissAll = new System.Windows.Forms.Button();
            this.btOpenItem = new System.Windows.Forms.Button();
            this.btDismiss = new System.Windows.Forms.Button();
            this.tlpSnoozeItems = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.cbSnoozeTimes = new System.Windows.Forms.ComboBox();
            this.btAction = new VALTETIA.UserControls.SplitButton();
            ((System.ComponentModel.ISupportInitialize)(this.pbReminderType)).BeginInit();
            this.tlpActionItems.SuspendLayout();
            this.tlpSnoozeItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewReminders
            // 
            this.listViewReminders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewReminders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.headerSubject,
            this.headerDue});
            this.listViewReminders.ContextMenuStrip = this.reminderContextMenu;
            this.listViewReminders.FullRowSelect = true;
            this.listViewReminders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewReminders.LargeImageList = this.reminderImageList;
            this.listViewReminders.Location = new System.Drawing.Point(6, 67);
            this.listViewReminders.Name = "listViewReminders";
            this.listViewReminders.Size = new System.Drawing.Size(443, 131);
            this.listViewReminders.SmallImageList = this.reminderImageList;
            this.listViewReminders.TabIndex = 3;
            this.listViewReminders.UseCompatibleStateImageBehavior = false;
            this.listViewReminders.View = System.Windows.Forms.View.Details;
            // 
            // headerSubject
            // 
            this.headerSubject.Text = "Subject x x x x x x x x x x";
            this.headerSubject.Width = 345;
            // 
            // headerDue
            // 
            this.headerDue.Text = "Due In x x x x x x";
            this.headerDue.Width = 82;
            // 
            // reminderContextMenu
            // 
            this.reminderContextMenu.Name = "reminderContextMenu";
            this.reminderContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // reminderImageList
            // 
            this.reminderImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("reminderImageList.ImageStream")));
            this.reminderImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.reminderImageList.Images.SetKeyName(0, "meeting.png");
            this.reminderImageList.Images.SetKeyName(1, "task.png");
            this.reminderImageList.Images.SetKeyName(2, "mail.png");
            this.reminderImageList.Images.SetKeyName(3, "contact.png");
            // 
            // lbSubject
            // 
            this.lbSubject.AutoEllipsis = true;
            this.lbSubject.AutoSize = true;
            this.lbSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSubject.Location = new System.Drawing.Point(33, 8);
            this.lbSubject.MaximumSize = new System.Drawing.Size(370, 23);
            this.lbSubject.Name = "lbSubject";
            this.lbSubject.Size = new System.Drawing.Size(365, 23);
            this.lbSubject.TabIndex = 0;
            this.lbSubject.Text = "Subject label x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x x ";
            // 
            // lbReminderInfo
            // 
            this.lbReminderInfo.AutoEllipsis = true;
            this.lbReminderInfo.AutoSize = true;
            this.lbReminderInfo.Location = new System.Drawing.Point(33, 28);
            this.lbReminderInfo.MaximumSize = new System.Drawing.Size(377, 38);
            this.lbReminderInfo.Name = "lbReminderInfo";
            this.lbReminderInfo.Size = new System.Drawing.Size(362, 38);
            this.lbReminderInfo.TabIndex = 1;
            this.lbReminderInfo.Text = "XXXXXX XXXXXX xx XXXXXXXXXXXXXXXXXStart time: 04 October 2011 12:07\r\nLocation: Bridge +00 00 000 0000 pc0000";
            // 
            // lbSnooze
            // 
            this.lbSnooze.AutoSize = true;
            this.lbSnooze.Location = new System.Drawing.Point(6, 241);
            this.lbSnooze.Name = "lbSnooze";
            this.lbSnooze.Size = new System.Drawing.Size(170, 13);
            this.lbSnooze.TabIndex = 4;
            this.lbSnooze.Text = "Click Snooze to reminded again in:";
            // 
            // pbReminderType
            // 
            this.pbReminderType.Location = new System.Drawing.Point(6, 5);
            this.pbReminderType.Name = "pbReminderType";
            this.pbReminderType.Size = new System.Drawing.Size(20, 18);
            this.pbReminderType.TabIndex = 1;
            this.pbReminderType.TabStop = false;
            // 
            // btSnooze
            // 
            this.btSnooze.AutoSize = true;
            this.btSnooze.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btSnooze.Location = new System.Drawing.Point(368, 3);
            this.btSnooze.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btSnooze.MaximumSize = new System.Drawing.Size(250, 0);
            this.btSnooze.MinimumSize = new System.Drawing.Size(75, 0);
            this.btSnooze.Name = "btSnooze";
            this.btSnooze.Size = new System.Drawing.Size(75, 23);
            this.btSnooze.TabIndex = 1;
            this.btSnooze.Text = "Snooze";
            this.btSnooze.UseVisualStyleBackColor = true;
            this.btSnooze.Click += new System.EventHandler(this.OnSnoozeClick);
            // 
            // tlpActionItems
            // 
            this.tlpActionItems.ColumnCount = 3;
            this.tlpActionItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpActionItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpActionItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpActionItems.Controls.Add(this.btDismissAll, 0, 0);
            this.tlpActionItems.Controls.Add(this.btOpenItem, 1, 0);
            this.tlpActionItems.Controls.Add(this.btDismiss, 2, 0);
            this.tlpActionItems.Location = new System.Drawing.Point(6, 204);
            this.tlpActionItems.Name = "tlpActionItems";
            this.tlpActionItems.RowCount = 1;
            this.tlpActionItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpActionItems.Size = new System.Drawing.Size(443, 32);
            this.tlpActionItems.TabIndex = 12;
            // 
            // btDismissAll
            // 
            this.btDismissAll.AutoSize = true;
            this.btDismissAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btDismissAll.Location = new System.Drawing.Point(0, 3);
            this.btDismissAll.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btDismissAll.MaximumSize = new System.Drawing.Size(150, 0);
            this.btDismissAll.MinimumSize = new System.Drawing.Size(75, 0);
            this.btDismissAll.Name = "btDismissAll";
            this.btDismissAll.Size = new System.Drawing.Size(75, 23);
            this.btDismissAll.TabIndex = 0;
            this.btDismissAll.Text = "Dismiss All";
            this.btDismissAll.UseVisualStyleBackColor = true;
            this.btDismissAll.Click += new System.EventHandler(this.OnDismissAllClick);
            // 
            // btOpenItem
            // 
            this.btOpenItem.AutoSize = true;
            this.btOpenItem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btOpenItem.Location = new System.Drawing.Point(287, 3);
            this.btOpenItem.MaximumSize = new System.Drawing.Size(150, 0);
            this.btOpenItem.MinimumSize = new System.Drawing.Size(75, 0);
            this.btOpenItem.Name = "btOpenItem";
            this.btOpenItem.Size = new System.Drawing.Size(75, 23);
            this.btOpenItem.TabIndex = 1;
            this.btOpenItem.Text = "Open Item";
            this.btOpenItem.UseVisualStyleBackColor = true;
            this.btOpenItem.Click += new System.EventHandler(this.OnOpenItemClick);
            // 
            // btDismiss
            // 
            this.btDismiss.AutoSize = true;
            this.btDismiss.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btDismiss.Location = new System.Drawing.Point(368, 3);
            this.btDismiss.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btDismiss.MaximumSize = new System.Drawing.Size(150, 0);
            this.btDismiss.MinimumSize = new System.Drawing.Size(75, 0);
            this.btDismiss.Name = "btDismiss";
            this.btDismiss.Size = new System.Drawing.Size(75, 23);
            this.btDismiss.TabIndex = 2;
            this.btDismiss.Text = "Dismiss";
            this.btDismiss.UseVisualStyleBackColor = true;
            this.btDismiss.Click += new System.EventHandler(this.OnDismissClick);
            // 
            // tlpSnoozeItems
            // 
            this.tlpSnoozeItems.ColumnCount = 2;
            this.tlpSnoozeItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSnoozeItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSnoozeItems.Controls.Add(this.btSnooze, 1, 0);
            this.tlpSnoozeItems.Controls.Add(this.cbSnoozeTimes, 0, 0);
            this.tlpSnoozeItems.Location = new System.Drawing.Point(6, 264);
            this.tlpSnoozeItems.Name = "tlpSnoozeItems";
            this.tlpSnoozeItems.RowCount = 1;
            this.tlpSnoozeItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSnoozeItems.Size = new System.Drawing.Size(443, 32);
            this.tlpSnoozeItems.TabIndex = 11;
            // 
            // cbSnoozeTimes
            // 
            this.cbSnoozeTimes.FormattingEnabled = true;
            this.cbSnoozeTimes.Location = new System.Drawing.Point(0, 3);
            this.cbSnoozeTimes.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.cbSnoozeTimes.Name = "cbSnoozeTimes";
            this.cbSnoozeTimes.Size = new System.Drawing.Size(362, 21);
            this.cbSnoozeTimes.TabIndex = 0;
            // 
            // btAction
            // 
            this.btAction.AutoSize = true;
            this.btAction.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.conferencebutton;
            this.btAction.Location = new System.Drawing.Point(401, 14);
            this.btAction.Name = "btAction";
            this.btAction.Size = new System.Drawing.Size(48, 32);
            this.btAction.TabIndex = 2;
            this.btAction.UseVisualStyleBackColor = true;
            this.btAction.Visible = false;
            this.btAction.Click += new System.EventHandler(this.OnActionButtonClick);
            // 
            // ReminderForm
            // 
            this.AcceptButton = this.btSnooze;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 302);
            this.Controls.Add(this.tlpActionItems);
            this.Controls.Add(this.tlpSnoozeItems);
            this.Controls.Add(this.btAction);
            this.Controls.Add(this.lbSnooze);
            this.Controls.Add(this.lbReminderInfo);
            this.Controls.Add(this.lbSubject);
            this.Controls.Add(this.pbReminderType);
            this.Controls.Add(this.listViewReminders);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ReminderForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ReminderForm";
            ((System.ComponentModel.ISupportInitialize)(this.pbReminderType)).EndInit();
            this.tlpActionItems.ResumeLayout(false);
            this.tlpActionItems.PerformLayout();
            this.tlpSnoozeItems.ResumeLayout(false);
            this.tlpSnoozeItems.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        // This is used to snooze different times.
        private class SnoozeElement
        {
            public string Display { get; private set; }
            /// <summary>
            /// Whole minutes, the unit OnSnoozeClick passes to ReminderListItem.Snooze.
            /// </summary>
            public long SnoozeTime { get; private set; }

            public SnoozeElement(string display, TimeSpan snoozeTime)
            {
                this.Display = display;
                // Convert.ToInt32 rounds TotalMinutes to the nearest whole minute; every entry in
                // snoozeElements is already a whole number of minutes.
                this.SnoozeTime = Convert.ToInt32(snoozeTime.TotalMinutes);
            }
            /// <summary>
            /// The combo box calls this to get each entry's visible text.
            /// </summary>
            public override string ToString()
            {
                return this.Display;
            }
        }
    }
}
