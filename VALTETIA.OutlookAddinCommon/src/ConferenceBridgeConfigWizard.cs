/*
 * Edits one conference bridge on two panels that share the form's area, the audio page and the web
 * page, swapped by ShowPage. Every text change, selection change or access number edit calls
 * UpdateButtons. UpdateButtons reruns both page validations and marks bad fields through the error
 * provider. It enables Next only on a valid audio page and Finish only on the web page when both
 * pages are valid. Finish replaces ConferenceBridge with a new bridge built from the fields and
 * list rows; Cancel leaves the bridge that was passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VALTETIA.Common;
using VALTETIA.Languages;
using VALTETIA.Languages.Properties;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Edits one conference bridge for the conference details wizard in two steps: the audio
    /// bridge (description, passcodes, access numbers through AccessNumberForm), then the web
    /// collaboration addresses. Created without showing, it only tells whether a bridge is valid.
    /// </summary>
    public class ConferenceBridgeConfigWizard : Form
    {
        /// <summary>
        /// Fewest digits a passcode must keep once * and # are removed; see PasscodeError.
        /// </summary>
        private const int MinPasscodeDigits = 4;

        private readonly Label title = new Label();
        private readonly Label description = new Label();
        private readonly Panel pageAudio = new Panel();
        private readonly Panel pageWeb = new Panel();
        private readonly TextBox tbDescription = new TextBox { Name = "tbDescription" };
        private readonly TextBox tbPasscode = new TextBox { Name = "tbPasscode" };
        private readonly TextBox tbHostCode = new TextBox { Name = "tbHostCode" };
        /// <summary>
        /// Each row's Tag holds its AccessNumber; BuildBridge and SelectedAccessNumber read the
        /// numbers back from the tags, not from the shown text.
        /// </summary>
        private readonly ListView lvAccessNumbers = new ListView { Name = "lvAccessNumbers" };
        private readonly Button btAdd = new Button { Name = "btAdd" };
        private readonly Button btModify = new Button { Name = "btModify" };
        private readonly Button btDelete = new Button { Name = "btDelete" };
        private readonly TextBox tbUrl = new TextBox { Name = "tbUrl" };
        private readonly TextBox tbHostUrl = new TextBox { Name = "tbHostUrl" };
        private readonly Button btTestUrl = new Button { Name = "btTestUrl" };
        private readonly Button btPreview = new Button { Name = "btPreview" };
        private readonly Button btPrevious = new Button { Name = "btPrevious" };
        private readonly Button btNext = new Button { Name = "btNext" };
        private readonly Button btFinish = new Button { Name = "btFinish" };
        private readonly Button btCancel = new Button { Name = "btCancel" };
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private readonly ToolTip toolTip = new ToolTip();

        public ConferenceBridgeConfigWizard(ConferenceBridge bridge)
        {
            LangUtils.SetupLanguagePack();
            InitializeComponent();
            // Kept as given until Finish; with a null bridge the fields stay empty and the list
            // has no rows.
            ConferenceBridge = bridge;
            if (bridge != null)
            {
                tbDescription.Text = bridge.Description;
                tbPasscode.Text = bridge.PassCode;
                tbHostCode.Text = bridge.HostCode;
                tbUrl.Text = bridge.WebCollaborationUrl;
                tbHostUrl.Text = bridge.HostWebCollaborationUrl;
                foreach (AccessNumber number in bridge.AccessNumbers)
                {
                    AddAccessNumber(number);
                }
            }
            // Also runs the first UpdateButtons, so the marks of an empty or invalid bridge show
            // at once.
            ShowPage(pageAudio);
        }

        /// <summary>The bridge as given, or as entered once Finish was pressed.</summary>
        public ConferenceBridge ConferenceBridge { get; private set; }

        /// <summary>Whether every field holds a usable value (marks the fields that do not).</summary>
        public bool IsValid
        {
            // A single & so both pages are validated and their error marks set even when the audio
            // page already fails.
            get { return ValidateAudioPage() & ValidateWebPage(); }
        }

        private void InitializeComponent()
        {
            Text = Resources.titleConferenceBridge;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 380);
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            title.Font = new Font(Font, FontStyle.Bold);
            title.SetBounds(12, 10, 440, 18);
            description.SetBounds(12, 30, 440, 32);
            Controls.AddRange(new Control[] { title, description, pageAudio, pageWeb, btPrevious, btNext, btFinish, btCancel });

            pageAudio.SetBounds(0, 66, 470, 270);
            AddField(pageAudio, Resources.labelBridgeDescription, tbDescription, 0);
            AddField(pageAudio, Resources.labelParticipantPasscode, tbPasscode, 1);
            AddField(pageAudio, Resources.labelModeratorPasscode, tbHostCode, 2);
            Label numbers = new Label { Text = Resources.labelConferenceNumbers };
            numbers.SetBounds(12, 96, 300, 18);
            lvAccessNumbers.SetBounds(12, 116, 350, 140);
            lvAccessNumbers.View = View.Details;
            lvAccessNumbers.FullRowSelect = true;
            lvAccessNumbers.MultiSelect = false;
            lvAccessNumbers.HideSelection = false;
            lvAccessNumbers.Columns.Add(Resources.labelBridgeNumber, 150);
            lvAccessNumbers.Columns.Add(Resources.labelBridgeDescription, 190);
            btAdd.Text = Resources.btnAdd;
            btModify.Text = Resources.btnModifyBridge;
            btDelete.Text = Resources.btnDeleteBridge;
            btAdd.SetBounds(372, 116, 86, 24);
            btModify.SetBounds(372, 146, 86, 24);
            btDelete.SetBounds(372, 176, 86, 24);
            pageAudio.Controls.AddRange(new Control[] { numbers, lvAccessNumbers, btAdd, btModify, btDelete });

            pageWeb.SetBounds(0, 66, 470, 270);
            AddField(pageWeb, Resources.labelParticipantUrl, tbUrl, 0);
            AddField(pageWeb, Resources.labelModeratorUrl, tbHostUrl, 1);
            toolTip.SetToolTip(tbUrl, Resources.hintParticipantUrl);
            toolTip.SetToolTip(tbHostUrl, Resources.hintModeratorUrl);
            btTestUrl.Text = Resources.btnTestUrl;
            toolTip.SetToolTip(btTestUrl, Resources.tipTestUrl);
            btTestUrl.SetBounds(160, 66, 86, 24);
            btPreview.Text = Resources.btnWizardPreview;
            btPreview.SetBounds(252, 66, 86, 24);
            pageWeb.Controls.AddRange(new Control[] { btTestUrl, btPreview });

            btPrevious.Text = Resources.btnWizardPrevious;
            btNext.Text = Resources.btnWizardNext;
            btFinish.Text = Resources.btnWizardFinish;
            btCancel.Text = Resources.btnCancel;
            btPrevious.SetBounds(118, 345, 80, 24);
            btNext.SetBounds(202, 345, 80, 24);
            btFinish.SetBounds(286, 345, 80, 24);
            btCancel.SetBounds(378, 345, 80, 24);
            CancelButton = btCancel;

            btAdd.Click += (s, e) => EditAccessNumber(null);
            btModify.Click += (s, e) => EditAccessNumber(SelectedAccessNumber);
            lvAccessNumbers.DoubleClick += (s, e) => EditAccessNumber(SelectedAccessNumber);
            btDelete.Click += (s, e) => { if (SelectedAccessNumber != null) { lvAccessNumbers.Items.Remove(lvAccessNumbers.SelectedItems[0]); } UpdateButtons(); };
            lvAccessNumbers.SelectedIndexChanged += (s, e) => UpdateButtons();
            foreach (TextBox tb in new[] { tbDescription, tbPasscode, tbHostCode, tbUrl, tbHostUrl })
            {
                tb.TextChanged += (s, e) => UpdateButtons();
            }
            btTestUrl.Click += (s, e) => { if (ValidateWebPage() && !string.IsNullOrEmpty(tbUrl.Text)) { System.Diagnostics.Process.Start(tbUrl.Text); } };
            btPreview.Click += (s, e) => MessageBox.Show(this, OutlookConferenceItem.BuildConferenceDataForLocation(BuildBridge()), Resources.titleConferenceBridgePreview);
            btPrevious.Click += (s, e) => ShowPage(pageAudio);
            btNext.Click += (s, e) => ShowPage(pageWeb);
            btFinish.Click += (s, e) =>
            {
                ConferenceBridge = BuildBridge();
                DialogResult = DialogResult.OK;
                Close();
            };
            btCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
        }

        private static void AddField(Panel page, string label, TextBox box, int row)
        {
            Label caption = new Label { Text = label };
            // Rows are 30 pixels apart: row 2 puts the caption at y 68 and the box at y 66.
            caption.SetBounds(12, 8 + row * 30, 140, 18);
            box.SetBounds(160, 6 + row * 30, 280, 20);
            page.Controls.Add(caption);
            page.Controls.Add(box);
        }

        private void ShowPage(Panel page)
        {
            pageAudio.Visible = page == pageAudio;
            pageWeb.Visible = page == pageWeb;
            title.Text = page == pageAudio ? Resources.titleWizardAudioBridgeDetails : Resources.titleWizardWebCollaborationDetails;
            description.Text = page == pageAudio ? Resources.descWizardAudioBridgeDetails : Resources.descWizardWebCollaborationDetails;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool audioValid = ValidateAudioPage();
            bool webValid = ValidateWebPage();
            // Modify and Delete need exactly one selected row.
            btModify.Enabled = btDelete.Enabled = SelectedAccessNumber != null;
            btPrevious.Enabled = pageWeb.Visible;
            // Finish needs the web page on screen, so the user must pass the audio page through
            // Next first.
            btNext.Enabled = pageAudio.Visible && audioValid;
            btFinish.Enabled = pageWeb.Visible && audioValid && webValid;
            btPreview.Enabled = audioValid;
        }

        private AccessNumber SelectedAccessNumber
        {
            // Null when no row is selected; MultiSelect is off, so at most one row can be
            // selected.
            get { return lvAccessNumbers.SelectedItems.Count == 1 ? lvAccessNumbers.SelectedItems[0].Tag as AccessNumber : null; }
        }

        private void AddAccessNumber(AccessNumber number)
        {
            lvAccessNumbers.Items.Add(new ListViewItem(new[] { number.Number, number.Description }) { Tag = number });
        }

        /// <summary>Adds (null) or replaces an access number through the access number dialog.</summary>
        private void EditAccessNumber(AccessNumber number)
        {
            using (AccessNumberForm form = new AccessNumberForm())
            {
                form.AccessNumber = number;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (number != null)
                    {
                        // Replacing assumes the edited row is still the selected one, as it was
                        // when Modify or the double click passed its number in.
                        ListViewItem item = lvAccessNumbers.SelectedItems[0];
                        item.Tag = form.AccessNumber;
                        item.SubItems[0].Text = form.AccessNumber.Number;
                        item.SubItems[1].Text = form.AccessNumber.Description;
                    }
                    else
                    {
                        AddAccessNumber(form.AccessNumber);
                    }
                }
            }
            UpdateButtons();
        }

        private bool ValidateAudioPage()
        {
            // A description of only spaces is rejected; the trimmed text is what BuildBridge
            // stores.
            bool valid = SetError(tbDescription, string.IsNullOrEmpty(tbDescription.Text.Trim()) ? Resources.errorNoBridgeDescription : null);
            valid &= SetError(tbPasscode, PasscodeError(tbPasscode.Text, true));
            valid &= SetError(tbHostCode, PasscodeError(tbHostCode.Text, false));
            // Fields are checked first so their marks are set; a bridge also needs at least one
            // access number, which gets no error mark.
            return valid && lvAccessNumbers.Items.Count > 0;
        }

        /// <summary>Digits, * and # only, with at least MinPasscodeDigits digits; the moderator code may be empty.</summary>
        private static string PasscodeError(string passcode, bool required)
        {
            string error = null;
            // An empty moderator code passes, while an empty participant code fails the digit
            // count. For example "12*#34" passes the character check and keeps 1234, four digits,
            // so it passes; "12#3" keeps three digits and fails.
            if (!string.IsNullOrEmpty(passcode) || required)
            {
                if (!Regex.IsMatch(passcode, @"^[0-9\*#]*$"))
                {
                    error = Resources.errorInvalidPasscodeCharacters;
                }
                else if (Regex.Replace(passcode, @"[^0-9]", string.Empty).Length < MinPasscodeDigits)
                {
                    error = Resources.errorMinPasscodeDigits;
                }
            }
            return error;
        }

        private bool ValidateWebPage()
        {
            // The participant address may be empty only when the moderator address is empty too;
            // otherwise it must pass UrlError.
            bool valid = SetError(tbUrl, string.IsNullOrEmpty(tbUrl.Text) && !string.IsNullOrEmpty(tbHostUrl.Text) ? Resources.errorEmptyParticipantUrl : UrlError(tbUrl.Text));
            valid &= SetError(tbHostUrl, UrlError(tbHostUrl.Text));
            return valid;
        }

        private static string UrlError(string url)
        {
            // Empty is allowed; otherwise both the IsUrl extension and Uri's absolute well-formed
            // check must pass.
            return string.IsNullOrEmpty(url) || (url.IsUrl() && Uri.IsWellFormedUriString(url, UriKind.Absolute)) ? null : Resources.errorInvalidWebCollaborationUrl;
        }

        private bool SetError(Control control, string error)
        {
            // An empty string clears the field's mark; the result is true only when there is no
            // error.
            errorProvider.SetError(control, error ?? string.Empty);
            return error == null;
        }

        private ConferenceBridge BuildBridge()
        {
            List<AccessNumber> numbers = new List<AccessNumber>();
            foreach (ListViewItem item in lvAccessNumbers.Items)
            {
                numbers.Add((AccessNumber)item.Tag);
            }
            // Passcodes and addresses are stored as typed; only the description is trimmed.
            return new ConferenceBridge(tbDescription.Text.Trim(), tbPasscode.Text, numbers, tbUrl.Text, tbHostCode.Text, tbHostUrl.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Neither is in Controls, so they are released here.
                errorProvider.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
