/*
 * Runs a four-page Windows Forms wizard that gathers audio conference bridge details and stores
 * them in ApplicationConfiguration when the user finishes. Next and Previous set CurrentPage,
 * whose setter selects the matching tab and calls UpdateCurrentPage to show, hide or enable the
 * buttons for that page. The scan page runs a BackgroundWorker that reads calendar appointments
 * from 28 days before to 28 days after the filter's creation time. It keeps those sent by the
 * current user, groups their conference contacts by passcode and turns each group into a
 * ConferenceBridge. The completion handler marshals back to the UI thread, loads the found bridges
 * into the list view and advances to the bridge page. The list view items carry their
 * ConferenceBridge in Tag, and the bridge list is read back from those tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.HelpLauncher;
using VALTETIA.Languages;
using VALTETIA.Languages.Properties;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.UserControls;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using log4net;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;

namespace VALTETIA.OutlookAddinCommon
{
    public partial class ConferenceDetailsConfigWizard : Form, IAboutBoxAllocator
    {
        #region Constants

        /// <summary>
        /// The values run from 1 to 4 in the same order as the tabs in wizardSteps, because
        /// CurrentPage maps a value to a tab index by subtracting one. The window title also uses
        /// the number of values as the page total, so a new page needs a new tab at the matching
        /// position.
        /// </summary>
        private enum WizardPage
        {
            Welcome = 1,
            ScanForData = 2,
            BridgeDetail = 3,
            Summary = 4
        }

        /// <summary>
        /// Half-width of the calendar search window: appointments starting within this many days
        /// before or after the filter's creation time are scanned.
        /// </summary>
        private const int IntervalInDays = 28;

        /// <summary>
        /// Pause applied twice during each scan, so a scan always takes at least two seconds even
        /// when the calendar is empty.
        /// </summary>
        private const int SleepIntervalMs = 1000;

        /// <summary>
        /// Name of the registry value, under the Helper subkey, that records whether DisplayWizard
        /// has already shown the wizard.
        /// </summary>
        private const string HasRun = "HasRun";

        /// <summary>
        /// Outlook Restrict filter with dates formatted by the current culture's short date
        /// pattern. As a static readonly field it is built once, when the class is first used, so
        /// every scan in the same process reuses that first window rather than one centred on the
        /// time of the scan.
        /// </summary>
        private static readonly string SearchFilter = string.Format("[Start] > '{0}' And [Start] < '{1}'",
                                                                    DateTime.Now.Subtract(
                                                                        new TimeSpan(IntervalInDays, 0, 0, 0)).ToShortDateString(),
                                                                    DateTime.Now.AddDays(IntervalInDays).ToShortDateString());
        #endregion Constants

        #region Private members

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing field for CurrentPage; assign through the property so the tab and buttons stay
        /// in step with it.
        /// </summary>
        private WizardPage currentPage;

        /// <summary>
        /// Backing field for UserConferenceDetails; the property setter also rebuilds the bridge
        /// list view from it.
        /// </summary>
        private ConferenceConfiguration userConferenceDetails;

        /// <summary>
        /// Outlook instance supplied by the caller. When it is null, the scan creates its own
        /// ApplicationClass.
        /// </summary>
        private Application outlookApplication;

        /// <summary>
        /// When false, moving on from the welcome page starts the scan at once and hides the manual
        /// Scan, Next and Previous buttons until the scan completes.
        /// </summary>
        private bool promptForCalendarScan;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// Both parameters are optional. A null app makes the scan start its own Outlook instance,
        /// and promptForScan chooses between a manual and an automatic scan.
        /// </summary>
        public ConferenceDetailsConfigWizard(Application app = null, bool promptForScan = true)
        {
            InitializeComponent();
            outlookApplication = app;
            promptForCalendarScan = promptForScan;
            // Reading Handle forces the window handle to exist before the form is shown. Invoke
            // and BeginInvoke, used by DisplayWizard and the scan completion handler, need a
            // handle to post work to the UI thread.
            if (!IsHandleCreated)
            {
                IntPtr handle = Handle;
            }
            // Hooks up the worker and its cancel-on-close handler before InitControls sets the
            // first page.
            InitializeBackgroundWorker();
            InitControls();
        }

        #endregion Constructors

        /// <summary>
        /// Called only from DisplayWizard, so only a wizard opened that way shows the reminder when
        /// it closes without Finish.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The control is in a lambda function and cannot be directly referenced")]
        private void SetupMessageOnCancel()
        {
            FormClosing += OnClosing;
            return;

            void OnClosing(object s, FormClosingEventArgs e)
            {
                var invoker = new MethodInvoker(() =>
                {
                    // Finish sets DialogResult to OK before closing, so only Cancel, the title-bar
                    // close or any other path leaves a different result and shows the reminder.
                    if(DialogResult != DialogResult.OK)
                    {
                        MessageBox.Show(Resources.promptRunConferenceConfigTool,
                                        Resources.titleConferenceConfigWizardMessage,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                });
                // FormClosing is raised on the UI thread, so Invoke runs the delegate right away
                // and the message box blocks until dismissed, while the form is still closing.
                Invoke(invoker);


            }
        }

        /// <summary>
        /// Per-user flag kept in the registry under the collaboration key's Helper subkey.
        /// CreateSubKey opens the keys or creates them if missing, so reading never fails on a
        /// first run.
        /// </summary>
        private bool HasRunWizard
        {
            get
            {
                bool hasRun = false;
                using (var collaborationKey = Registry.CurrentUser.CreateSubKey(ApplicationData.CollaborationKey))
                {
                    using (var regKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.Helper.ToString()))
                    {
                        // A missing value falls back to "False", and any text that bool.TryParse
                        // cannot read leaves hasRun false, so the wizard counts as not yet run.
                        bool.TryParse((string)regKey.GetValue(HasRun, bool.FalseString), out hasRun);
                    }
                }
                return hasRun;
            }

            set
            {
                using (var collaborationKey = Registry.CurrentUser.CreateSubKey(ApplicationData.CollaborationKey))
                {
                    using (var regKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.Helper.ToString()))
                    {
                        // Stored as the text "True" or "False", the form the getter parses back.
                        regKey.SetValue(HasRun, value.ToString());
                    }
                }

            }
        }


        /// <summary>
        /// Queues the decision on the UI thread with BeginInvoke, so it can be called from another
        /// thread once the handle exists. The flag is set before Show, so only the first call per
        /// user shows the wizard, and every later call closes this instance instead.
        /// </summary>
        public void DisplayWizard()
        {
            var invoker = new MethodInvoker(() =>
            {
                if (!HasRunWizard)
                {
                    HasRunWizard = true;
                    SetupMessageOnCancel();
                    Show();
                    BringToFront();
                }
                else
                {
                    Close();
                }

            });

            BeginInvoke(invoker);
        }

        /// <summary>
        /// LangUtils.SetupLanguagePack runs before any Resources string is read. The texts set here
        /// replace the placeholder texts from the designer.
        /// </summary>
        private void InitControls()
        {
            LangUtils.SetupLanguagePack();
            titleWelcome.Text = Resources.titleWizardWelcome;
            descriptionWelcome.Text = Resources.descWizardWelcomeWithScan;
            titleScanForData.Text = Resources.titleWizardScanForData;
            descriptionScanForData.Text = Resources.descWizardScanForData;
            labelScanStatus.Text = Resources.labelScanningCalendar;
            labelScanOrNext.Text = Resources.labelClickToScanOrNext;
            btScan.Text = Resources.btnWizardScan;
            titleBridgeDetails.Text = Resources.titleWizardAudioBridgeDetails;
            descriptionBridgeDetails.Text = Resources.descWizardBridgeDetails;
            headerBridgeDescription.Text = Resources.labelBridgeDescription;
            headerBridgePasscode.Text = Resources.labelParticipantPasscode;
            headerBridgeAccessNumbers.Text = Resources.labelConferenceNumbers;
            gpBridges.Text = Resources.labelConferenceBrides;
            btBridgeAdd.Text = Resources.btnAddBridge;
            btBridgeDelete.Text = Resources.btnDeleteBridge;
            btBridgeModify.Text = Resources.btnModifyBridge;
            lvBridgeDetails.ShowItemToolTips = true;
            lvBridgeDetails.DoubleClick += OnBridgeDetailsDoubleClick;
            lvBridgeDetails.SelectedIndexChanged += OnBridgeDetailsSelectedIndexChanged;
            titleSummary.Text = Resources.titleWizardSummary;
            descriptionSummary.Text = Resources.descWizardSummary;
            labelRunWizardNote.Text = Resources.promptRunConferenceConfigTool;
            btPrevious.Text = Resources.btnWizardPrevious;
            btNext.Text = Resources.btnWizardNext;
            btFinish.Text = Resources.btnWizardFinish;
            btCancel.Text = Resources.btnCancel;
            // Setting the page through the property also selects the first tab, sets the window
            // title and sets the button states for that page.
            CurrentPage = WizardPage.Welcome;
            HelpButtonClicked += OnHelpButtonClicked;
            Load += OnControlLoaded;

            // Centres the three scan-page controls across the form's width with integer division.
            // For example, a form 555 pixels wide and a label 52 pixels wide give Left = 277 - 26
            // = 251.
            void OnControlLoaded(object s, EventArgs e)
            {
                labelScanStatus.Left = Width/2 - labelScanStatus.Width/2;
                labelScanOrNext.Left = Width/2 - labelScanOrNext.Width/2;
                btScan.Left = Width/2 - btScan.Width/2;
            }

            foreach (ColumnHeader column in lvBridgeDetails.Columns)
            {
                // A ListView column width of -2 asks Windows Forms to size the column to its
                // header text, with the last column filling the remaining width.
                column.Width = -2;
            }
        }

        /// <summary>
        /// The setter must store the field before calling UpdateCurrentPage, because that method
        /// reads CurrentPage to choose the button layout.
        /// </summary>
        private WizardPage CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                wizardSteps.SelectedIndex = (int)currentPage - 1;
                UpdateCurrentPage();
            }
        }

        /// <summary>
        /// The setter rebuilds the list view every time, so setting null or an empty configuration
        /// clears the list.
        /// </summary>
        public ConferenceConfiguration UserConferenceDetails
        {
            get
            {
                return userConferenceDetails;
            }
            set
            {
                userConferenceDetails = value;
                OnUserConferenceDetailsUpdated();
            }
        }

        #region UI handlers

        /// <summary>
        /// Each item's Tag holds the bridge, and its three sub-items follow the column order:
        /// description, passcode, then access numbers. Validation, editing and
        /// BuildUserConferenceDetailsFromData all read the bridge back from Tag.
        /// </summary>
        private void OnUserConferenceDetailsUpdated()
        {
            if (userConferenceDetails != null && userConferenceDetails.ConferenceBridges.Count > 0)
            {
                lvBridgeDetails.Items.Clear();
                foreach (var bridge in userConferenceDetails.ConferenceBridges)
                {
                    var item = new ListViewItem(
                        new[]
                            {
                                bridge.Description,
                                bridge.PassCode,
                                AccessNumbersToString(bridge.AccessNumbers)
                            }, -1)
                                   {
                                       ToolTipText = Resources.tipEditBridgeDetails,
                                       Tag = bridge
                                   };

                    lvBridgeDetails.Items.Add(item);
                }
            }
            else
            {
                lvBridgeDetails.Items.Clear();
            }
        }

        private void UpdateCurrentPage()
        {
            // The title format gets the page number and the total page count; on the bridge page,
            // for example, it receives 3 and 4.
            Text = string.Format(Resources.titleConferenceConfigWizard, (int)CurrentPage,
                                 Enum.GetValues(typeof(WizardPage)).Length);
            switch (CurrentPage)
            {
                case WizardPage.Welcome:
                    btNext.Enabled = btNext.Visible = true;
                    btPrevious.Enabled = btPrevious.Visible = false;
                    btFinish.Enabled = btFinish.Visible = false;
                    btCancel.Enabled = btCancel.Visible = true;
                    break;
                case WizardPage.ScanForData:
                    // Without the prompt, the scan is already running, so the page shows only the
                    // spinner and status text. The completion handler moves on by itself, and Next
                    // and Previous stay hidden until then.
                    if (promptForCalendarScan)
                    {
                        btNext.Enabled = btNext.Visible = true;
                        btScan.Enabled = btScan.Visible = true;
                        labelScanOrNext.Visible = true;
                        labelScanStatus.Visible = false;
                        btPrevious.Enabled = btPrevious.Visible = true;
                        pbLoading.Enabled = pbLoading.Visible = false;
                    }
                    else
                    {
                        btNext.Enabled = btNext.Visible = false;
                        btScan.Enabled = btScan.Visible = false;
                        labelScanOrNext.Visible = false;
                        labelScanStatus.Visible = true;
                        btPrevious.Enabled = btPrevious.Visible = false;
                        pbLoading.Enabled = pbLoading.Visible = true;
                    }
                    btFinish.Enabled = btFinish.Visible = false;
                    btCancel.Enabled = btCancel.Visible = true;
                    break;
                // This branch runs after every add, modify and delete on the bridge page, so
                // validation, the red colouring of items and the error icon are refreshed each
                // time the list changes.
                case WizardPage.BridgeDetail:
                    var enableNext = true;

                    if (!ValidateConferenceBridges())
                    {
                        enableNext = false;
                    }
                    // Adding is allowed only while the list holds fewer than
                    // ConferenceConfiguration.MaxNumberOfBridges items.
                    btBridgeAdd.Enabled = (lvBridgeDetails.Items.Count < ConferenceConfiguration.MaxNumberOfBridges);

                    btBridgeModify.Enabled = btBridgeDelete.Enabled = lvBridgeDetails.SelectedItems.Count != 0;

                    btNext.Visible = true;
                    btNext.Enabled = enableNext;
                    btPrevious.Enabled = btPrevious.Visible = true;
                    btFinish.Enabled = btFinish.Visible = false;
                    btCancel.Enabled = btCancel.Visible = true;
                    break;
                case WizardPage.Summary:
                    btNext.Enabled = btNext.Visible = false;
                    btPrevious.Enabled = btPrevious.Visible = true;
                    btFinish.Enabled = btFinish.Visible = true;
                    btCancel.Enabled = btCancel.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Joins the Number of each access number with a comma and a space, so "123" and "456"
        /// become "123, 456". An empty list gives an empty string.
        /// </summary>
        private static string AccessNumbersToString(List<AccessNumber> accessNumbers)
        {
            var numbers = new List<string>();
            accessNumbers.ForEach(n => numbers.Add(n.Number));
            return string.Join(", ", numbers.ToArray());
        }

        #endregion UI handlers

        /// <summary>
        /// An empty list sets an error on the bridge button panel and returns false. Otherwise each
        /// bridge is checked by building a ConferenceBridgeConfigWizard around it and reading
        /// IsValid. That wizard is disposed right away and never shown. Invalid items turn red,
        /// valid ones black, and the result is false if any bridge fails.
        /// </summary>
        private bool ValidateConferenceBridges()
        {
            var isValid = true;
            if (lvBridgeDetails.Items.Count == 0)
            {
                confDataErrorProvider.SetIconAlignment(tplBridgeActions, ErrorIconAlignment.MiddleLeft);
                confDataErrorProvider.SetError(tplBridgeActions, Resources.errorNoConferenceBridge);
                isValid = false;
            }
            else
            {
                foreach (ListViewItem item in lvBridgeDetails.Items)
                {
                    var bridge = item.Tag as ConferenceBridge;
                    using (var bridgeWizard = new ConferenceBridgeConfigWizard(bridge))
                    {
                        if (!bridgeWizard.IsValid)
                        {
                            item.ForeColor = Color.Red;
                            isValid = false;
                        }
                        else
                        {
                            item.ForeColor = Color.Black;
                        }
                    }
                }
                confDataErrorProvider.SetIconAlignment(tplBridgeActions, ErrorIconAlignment.MiddleLeft);
                // An empty error string clears the ErrorProvider icon, so the icon disappears once
                // every bridge is valid.
                confDataErrorProvider.SetError(tplBridgeActions, isValid ? string.Empty : Resources.errorInvalidBrideDetails);
            }
            return isValid;
        }

        #region Event Handlers

        /// <summary>
        /// Keeps Modify and Delete enabled only while an item is selected, the same rule
        /// UpdateCurrentPage applies.
        /// </summary>
        private void OnBridgeDetailsSelectedIndexChanged(object sender, EventArgs e)
        {
            btBridgeModify.Enabled = btBridgeDelete.Enabled = lvBridgeDetails.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The list view has MultiSelect off, so at most one item can be selected. Only a dialog
        /// that ends with OK changes the item's Tag and its three sub-items, and then
        /// UpdateCurrentPage revalidates and recolours the list.
        /// </summary>
        private void ModifySelectedBridge()
        {
            if (lvBridgeDetails.SelectedItems.Count == 1)
            {
                var item = lvBridgeDetails.SelectedItems[0];
                using (var wizard = new ConferenceBridgeConfigWizard(item.Tag as ConferenceBridge))
                {
                    var result = wizard.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        item.Tag = wizard.ConferenceBridge;
                        item.SubItems[0].Text = wizard.ConferenceBridge.Description;
                        item.SubItems[1].Text = wizard.ConferenceBridge.PassCode;
                        item.SubItems[2].Text = AccessNumbersToString(wizard.ConferenceBridge.AccessNumbers);
                        UpdateCurrentPage();
                    }
                }
            }
        }

        /// <summary>
        /// A null bridge opens the dialog for a new entry. UpdateCurrentPage runs whether or not
        /// the dialog was accepted, which refreshes the Add limit and the validation state.
        /// </summary>
        private void OnBridgeNumberAddClick(object sender, EventArgs e)
        {
            using (var wizard = new ConferenceBridgeConfigWizard(null))
            {
                var result = wizard.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    var item = new ListViewItem(
                        new[]
                            {
                                wizard.ConferenceBridge.Description,
                                wizard.ConferenceBridge.PassCode,
                                AccessNumbersToString(wizard.ConferenceBridge.AccessNumbers)
                            }, -1)
                                   {
                                       Tag = wizard.ConferenceBridge,
                                       ToolTipText = Resources.tipEditBridgeDetails
                                   };

                    lvBridgeDetails.Items.Add(item);
                }
            }
            UpdateCurrentPage();
        }

        private void OnBridgeDetailsDoubleClick(object sender, EventArgs e)
        {
            ModifySelectedBridge();
        }

        private void OnBridgeModifyClick(object sender, EventArgs e)
        {
            ModifySelectedBridge();
        }

        private void OnBridgeDeleteClick(object sender, EventArgs e)
        {
            // The selection is copied first because removing an item from Items also changes
            // SelectedItems, which would break an enumeration over it.
            var selectedItems = new List<ListViewItem>();
            foreach (ListViewItem item in lvBridgeDetails.SelectedItems)
            {
                selectedItems.Add(item);
            }
            // remove them from item lists
            foreach (ListViewItem item in selectedItems)
            {
                lvBridgeDetails.Items.Remove(item);
            }
            UpdateCurrentPage();
            // Gives focus back to the list view once the items are removed.
            lvBridgeDetails.Select();
        }

        private void OnScanForDataClick(object sender, EventArgs e)
        {
            // Clear the user details if they have performed a scan before.
            UserConferenceDetails = null;
            // The button layout matches the automatic-scan branch of UpdateCurrentPage. It keeps
            // the user on this page until the completion handler advances.
            btNext.Enabled = btNext.Visible = false;
            btScan.Enabled = btScan.Visible = false;
            labelScanOrNext.Visible = false;
            labelScanStatus.Visible = true;
            btPrevious.Enabled = btPrevious.Visible = false;
            pbLoading.Enabled = pbLoading.Visible = true;

            // If a scan is already running, the request is only logged, and the page stays in its
            // scanning state until that scan completes.
            if (!calendarDataScanner.IsBusy)
            {
                calendarDataScanner.RunWorkerAsync();
            }
            else
            {
                logger.Error("Failed to run the scanner as it is already running.");
            }
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            // The Summary page has no case, because Next is hidden there and Finish takes its
            // place.
            switch (CurrentPage)
            {
                case WizardPage.Welcome:
                    CurrentPage = WizardPage.ScanForData;
                    // In automatic mode the scan starts as soon as the scan page appears, and its
                    // completion calls this method again to move on to the bridge page.
                    if (!promptForCalendarScan)
                    {
                        OnScanForDataClick(sender, e);
                    }
                    break;
                case WizardPage.ScanForData:
                    CurrentPage = WizardPage.BridgeDetail;
                    break;
                case WizardPage.BridgeDetail:
                    // Captures the list view into UserConferenceDetails before the summary,
                    // because OnFinishClick saves that property. The setter rebuilds the list view
                    // from the same bridges.
                    UserConferenceDetails = BuildUserConferenceDetailsFromData();
                    CurrentPage = WizardPage.Summary;
                    break;
            }
        }

        private void OnPreviousClick(object sender, EventArgs e)
        {
            switch (CurrentPage)
            {
                case WizardPage.ScanForData:
                    CurrentPage = WizardPage.Welcome;
                    break;
                case WizardPage.BridgeDetail:
                    // In automatic mode, going back skips the scan page, since showing it from
                    // here would leave no way forward without a new scan.
                    if (promptForCalendarScan)
                    {
                        CurrentPage = WizardPage.ScanForData;
                    }
                    else
                    {
                        CurrentPage = WizardPage.Welcome;
                    }
                    break;
                case WizardPage.Summary:
                    CurrentPage = WizardPage.BridgeDetail;
                    break;
            }
        }

        /// <summary>
        /// Bridges keep the order of the list view items, and each one is read from the item's Tag.
        /// </summary>
        private ConferenceConfiguration BuildUserConferenceDetailsFromData()
        {
            var bridges = new List<ConferenceBridge>();
            foreach (ListViewItem item in lvBridgeDetails.Items)
            {
                bridges.Add(item.Tag as ConferenceBridge);

            }
            return new ConferenceConfiguration(bridges);
        }

        /// <summary>
        /// Saves the details and sets DialogResult to OK before Close, so the closing handler from
        /// SetupMessageOnCancel sees OK and shows no reminder.
        /// </summary>
        private void OnFinishClick(object sender, EventArgs e)
        {
            ApplicationConfiguration.UserConferenceDetails = UserConferenceDetails;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion Event Handlers

        #region Background Worker
        /// <summary>
        /// Support for cancellation is turned on here, and closing the form requests it.
        /// CancelAsync only sets CancellationPending, so the scan stops only where it checks that
        /// flag.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The control is in a lambda function and cannot be directly referenced")]
        private void InitializeBackgroundWorker()
        {
            calendarDataScanner.DoWork += OnScanCalendarForData;
            calendarDataScanner.RunWorkerCompleted += OnScanCalendarForDataCompleted;
            calendarDataScanner.WorkerSupportsCancellation = true;
            FormClosing += (s, e) =>
                                {
                                    try
                                    {
                                        if (calendarDataScanner.IsBusy)
                                        {
                                            calendarDataScanner.CancelAsync();
                                        }
                                    }
                                    catch (InvalidOperationException exception)
                                    {
                                        logger.Error("Failed to cancel data scan.", exception);
                                    }
                                };

        }

        /// <summary>
        /// Runs on the worker thread. The result is computed even if the form starts closing, and
        /// setting e.Cancel afterwards makes the completion event report Cancelled. Its Result must
        /// not be read in that case, since RunWorkerCompletedEventArgs throws when the result is
        /// read after a cancellation.
        /// </summary>
        private void OnScanCalendarForData(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            e.Result = ScanForConferenceSettings(worker);
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The control is in a lambda function and cannot be directly referenced")]
        private void OnScanCalendarForDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                logger.Error("OnScanCalendarForDataCompleted failure during scan.", e.Error);
                // A failed scan found nothing: unless the form is closing, the wizard moves on to
                // the bridge page as after an empty scan.
                if (!calendarDataScanner.CancellationPending)
                {
                    BeginInvoke(new MethodInvoker(() => OnNextClick(this, null)));
                }
                return;
            }
            // A cancelled scan means the form is closing, so nothing is loaded and the wizard does
            // not advance.
            if (!e.Cancelled)
            {
                ConferenceConfiguration confDetails = e.Result as ConferenceConfiguration;
                var invoker = new MethodInvoker(() =>
                {
                    if (confDetails != null)
                    {
                        // A found configuration goes into ApplicationConfiguration here, before
                        // Finish, as well as into this wizard's list. A null result means nothing
                        // was found, so the list stays empty and the wizard still advances to the
                        // bridge page.
                        ApplicationConfiguration.UserConferenceDetails = confDetails;
                        UserConferenceDetails = confDetails;
                    }
                    OnNextClick(this, null);
                });
                // BeginInvoke defers the page change until this completion handler has returned.
                BeginInvoke(invoker);

            }
            else
            {
                logger.Debug("OnScanCalendarForDataCompleted : scan was cancelled.");
            }
        }

        #endregion Background Worker

        /// <summary>
        /// Returns null when the scan is cancelled or finds no conferences. Otherwise each grouped
        /// passcode becomes one bridge, described with the default format and a running number 1,
        /// 2, 3 in Hashtable enumeration order. Its access numbers are labelled by position
        /// starting at 1 and have "tel:" stripped.
        /// </summary>
        private ConferenceConfiguration ScanForConferenceSettings(BackgroundWorker worker)
        {
            // Build conference details
            ConferenceConfiguration conferenceSettings = null;

            var conferenceMap = BuildConferenceMapFromCalendar(worker);
            Thread.Sleep(SleepIntervalMs);
            if (!worker.CancellationPending && conferenceMap.Values != null && conferenceMap.Values.Count > 0)
            {
                var bridges = new List<ConferenceBridge>();
                int index = 0;
                foreach (ConferenceConfigurationElement item in conferenceMap.Values)
                {
                    var accessNumbers = new List<AccessNumber>();
                    for (var i = 0; i < item.AccessNumber.Count; i++ )
                    {
                        accessNumbers.Add(new AccessNumber(CleanAccessNumber(item.AccessNumber[i]), string.Format(Resources.AccessNumberCountFormat, (i + 1).ToString())));
                    }
                    bridges.Add(new ConferenceBridge(string.Format(Resources.defaultBridgeDescriptionFormat, (++index).ToString()), item.Passcode, accessNumbers, item.Url, item.Hostcode));
                }

                conferenceSettings = new ConferenceConfiguration(bridges);
            }
            Thread.Sleep(SleepIntervalMs);
            return conferenceSettings;
        }

        /// <summary>
        /// Removes every "tel:" in the text, so "tel:12345" becomes "12345". A null or empty value
        /// is returned unchanged.
        /// </summary>
        private static string CleanAccessNumber(string accessNumber)
        {
            var number = accessNumber;
            if (!String.IsNullOrEmpty(accessNumber))
            {
                number = accessNumber.Replace("tel:", string.Empty);
            }
            return number;
        }

        /// <summary>
        /// Returns an empty map when Outlook cannot be reached or the calendar cannot be filtered.
        /// Cancellation is checked once, before the loop. The map is keyed by passcode, so
        /// appointments that share a passcode are merged into one ConferenceConfigurationElement.
        /// </summary>
        private Hashtable BuildConferenceMapFromCalendar(BackgroundWorker worker)
        {
            var conferenceMap = new Hashtable();
            Application outlook = null;
            Items outlookItems = null;
            try
            {
                // Uses the Outlook instance passed to the constructor if there is one. Otherwise
                // it starts a new Outlook application object.
                outlook = outlookApplication ?? new ApplicationClass();

                outlookItems =
                    outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar).Items.Restrict(SearchFilter);
            }
            catch (Exception e)
            {
                logger.Warn("Failed to connect to outlook", e);
            }

            if (!worker.CancellationPending && outlookItems != null && outlook != null)
            {
                // The filtered items can hold more than appointments, so anything that is not an
                // AppointmentItem is skipped.
                foreach (var item in outlookItems)
                {
                    if (item is AppointmentItem)
                    {
                        var appointment = item as AppointmentItem;
                        try
                        {
                            //So far we are only using senders in the offline scan, if we end up adding more / using a CalendarItemType filter we would need to update this method
                            if (OutlookAddinCommon.IsSenderCurrentUser(appointment, outlook))
                            {
                                var outlookConference = OutlookConferenceItem.Create(appointment, false);
                                if (outlookConference != null && outlookConference.ConferenceParty != null &&
                                    outlookConference.ConferenceParty.Contacts.Count > 0)
                                {
                                    // remove passcodes
                                    var tokens = outlookConference.ConferenceParty.Contacts[0].Uri.Split(new[] {","},
                                                                                                         StringSplitOptions
                                                                                                             .
                                                                                                             RemoveEmptyEntries);
                                    // The first contact's URI must split into exactly two
                                    // comma-separated parts, number and passcode, and the second
                                    // part becomes the map key. For example, "12345,6789" gives
                                    // the key "6789". A URI with no passcode or extra parts makes
                                    // the whole appointment be skipped.
                                    if (tokens.Length == 2)
                                    {
                                        var passcode = tokens[1];
                                        if (!conferenceMap.ContainsKey(passcode))
                                        {
                                            // A first appointment for this passcode takes the
                                            // number part of every contact's URI, its web
                                            // collaboration URL if it has one, and any host code
                                            // found in its location text.
                                            var details = new ConferenceConfigurationElement(passcode);
                                            details.Count = 1;
                                            details.LastUsed = appointment.Start;
                                            foreach (var contact in outlookConference.ConferenceParty.Contacts)
                                            {
                                                details.AccessNumber.Add(
                                                    contact.Uri.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries)[0]);
                                            }

                                            if (!string.IsNullOrEmpty(outlookConference.WebCollaborationUrl))
                                            {
                                                details.Url = outlookConference.WebCollaborationUrl;
                                            }

                                            details.Hostcode = FindHostCode(appointment.Location);
                                            conferenceMap.Add(passcode, details);
                                        }
                                        else
                                        {
                                            // A later appointment with the same passcode adds only
                                            // numbers not seen yet. Its URL and host code replace
                                            // the stored ones when those are empty or when this
                                            // appointment starts after LastUsed. These checks come
                                            // before LastUsed is updated, so they compare against
                                            // the previous latest start.
                                            var details = conferenceMap[passcode] as ConferenceConfigurationElement;
                                            if (details != null)
                                            {
                                                foreach (var contact in outlookConference.ConferenceParty.Contacts)
                                                {
                                                    var accessNumber =
                                                        contact.Uri.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries)
                                                               [0];
                                                    if (!details.AccessNumber.Contains(accessNumber))
                                                    {
                                                        details.AccessNumber.Add(accessNumber);
                                                    }
                                                }

                                                if (!string.IsNullOrEmpty(outlookConference.WebCollaborationUrl))
                                                {
                                                    if (string.IsNullOrEmpty(details.Url) ||
                                                        DateTime.Compare(appointment.Start, details.LastUsed) > 0)
                                                    {
                                                        details.Url = outlookConference.WebCollaborationUrl;
                                                    }
                                                }

                                                var hostcode = FindHostCode(appointment.Location);
                                                if (!string.IsNullOrEmpty(hostcode))
                                                {
                                                    if (string.IsNullOrEmpty(details.Hostcode) ||
                                                        DateTime.Compare(appointment.Start, details.LastUsed) > 0)
                                                    {
                                                        details.Hostcode = hostcode;
                                                    }
                                                }
                                                // increment count
                                                details.Count = details.Count + 1;
                                                // compare latest time with LastUsed.
                                                if (DateTime.Compare(appointment.Start, details.LastUsed) > 0)
                                                {
                                                    details.LastUsed = appointment.Start;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // An error on one appointment is logged with its start date and
                            // location, and the scan goes on with the next item.
                            logger.Warn("Failed to parse location:" + appointment.Start.ToShortDateString() + "--" + appointment.Location, exception);
                        }
                    }
                }
            }
            return conferenceMap;
        }

        /// <summary>
        /// Searches the text with the current Outlook locale, leaving out passcode tokens built
        /// from the "hostcodeTokens" list. If that finds nothing and the locale's country code is
        /// not "1", it retries with locale "1". The first match gives the host code only when its
        /// CallElement splits on commas into exactly two parts; otherwise the result is an empty
        /// string.
        /// </summary>
        private string FindHostCode(string text)
        {
            string hostcode = string.Empty;

            if (!string.IsNullOrEmpty(text))
            {
                OutlookLocale locale = new OutlookLocale();
                var excludeTokenListValue = string.Format("({0})", ConferencePasscode.BuildConferencePasscodeTokenList("hostcodeTokens"));

                var matchList =
                    MatchedElement.FindElements(text,
                                                new MatchingProperties(locale, false, true, excludeTokenListValue));
                if (matchList.Count == 0 && locale.CountryCode != "1")
                {
                    locale = new OutlookLocale("1");
                    matchList = MatchedElement.FindElements(text,
                                                new MatchingProperties(locale, false, true, excludeTokenListValue));
                }

                if (matchList.Count > 0)
                {
                    var tokens = matchList[0].CallElement.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokens.Length == 2)
                    {
                        hostcode = tokens[1];
                    }
                }
            }
            return hostcode;
        }

        public IAboutBox AboutBox
        {
            // Each read builds a new AboutBox object.
            get { return new AboutBox("Office Add-in"); }
        }

        #region Help and About

        private void OnHelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The help location is the Help folder under the Office install directory, resolved
            // through the launcher's configuration.
            string host = Launcher.BuildPathFromConfig(Path.Combine(OfficeConfiguration.InstallDirectory, "Help"));
            Launcher.ShowHelp(host, this, true);
        }

        #endregion Help and About

        /// <summary>
        /// Accumulates one passcode's scan results across several appointments: the distinct access
        /// numbers, the URL and host code, how many appointments used the passcode, and the latest
        /// appointment start.
        /// </summary>
        private class ConferenceConfigurationElement
        {
            public ConferenceConfigurationElement(string passcode)
            {
                AccessNumber = new List<string>();
                // Set to the current time only as a starting value; the map-building code
                // overwrites it with the first appointment's start right away.
                LastUsed = DateTime.Now;
                Count = 0;
                Passcode = passcode;
            }

            public string Passcode { get; private set; }

            public string Hostcode { get; set; }

            public int Count { get; set; }

            public string Url { get; set; }

            public DateTime LastUsed { get; set; }

            public List<string> AccessNumber { get; set; }
        }
    }
}
