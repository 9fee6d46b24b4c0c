/*
 * Dialog for entering or editing a conference bridge access number, which is a description plus a
 * phone number, and returning it through AccessNumber with DialogResult OK. Each edit of either
 * text box reruns both validators, and Ok is enabled only when both pass. On Ok the number is
 * matched by MatchedElement.FindElements. A single match may replace the typed number if the user
 * agrees. No match, or several, asks whether to keep the number anyway.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VALTETIA.Common;
using VALTETIA.Extensions;
using VALTETIA.Languages;

namespace VALTETIA.OutlookAddinCommon
{
    public partial class AccessNumberForm : Form
    {
        public AccessNumberForm() 
        {
            LangUtils.SetupLanguagePack(); 
            InitializeComponent();
            // The designer's placeholder texts are overwritten with localized resource strings
            // right after InitializeComponent.
            Text = Languages.Properties.Resources.titleConferenceBridge;
            labelDescription.Text = Languages.Properties.Resources.labelBridgeDescription;
            labelNumber.Text = Languages.Properties.Resources.labelBridgeNumber;
            btCancel.Text = Languages.Properties.Resources.btnCancel;
            btOk.Text = Languages.Properties.Resources.btnOK;
            tbDescription.TextChanged += new EventHandler(OnTextChanged);
            tbNumber.TextChanged += new EventHandler(OnTextChanged);
            // Ok starts disabled and is turned on only through OnTextChanged, so an empty form
            // cannot be confirmed.
            btOk.Enabled = false;
        }

        public AccessNumber AccessNumber
        {
            get { return accessNumber; }
            set 
            {
                // A null value is ignored and the previous access number stays. Setting the boxes
                // raises TextChanged, so a valid preset number enables Ok at once.
                if (value != null)
                {
                    accessNumber = value;
                    tbDescription.Text = accessNumber.Description;
                    tbNumber.Text = accessNumber.Number.CleanNumber();
                }
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            bool enable = true;
            // Each call checks both fields from scratch; ValidateBridgeNumber also refreshes the
            // error icon on tbNumber.
            if (!ValidateBridgeNumber())
            {
                enable = false;
            }
            if (!ValidateDescription())
            {
                enable = false;
            }
            btOk.Enabled = enable;
        }

        private bool ValidateDescription()
        {
            bool isValid = false;
            if (!string.IsNullOrEmpty(tbDescription.Text))
            {
                isValid = true;
            }
            return isValid;
        }

        private bool ValidateBridgeNumber()
        {
            bool isValid = false;
            // The error is cleared first, so empty input shows no icon but still counts as
            // invalid.
            confBridgeError.SetError(tbNumber, string.Empty);
            if (!string.IsNullOrEmpty(tbNumber.Text))
            {
                // Example: "+44 20 7946" loses its spaces to become "+44207946". One leading '+'
                // is dropped, and the 8 remaining digits pass the 4 to 20 range. "12-34" fails on
                // the '-'.
                string number = Regex.Replace(tbNumber.Text, @"\s+", string.Empty);
                if (!string.IsNullOrEmpty(number))
                {
                    if (number.StartsWith("+"))
                    {
                        number = number.Substring(1);
                    }
                    // Removing every digit leaves something only if another character is present,
                    // including a second '+'.
                    if (!string.IsNullOrEmpty(Regex.Replace(number, @"[\d]", string.Empty)))
                    {
                        confBridgeError.SetError(tbNumber, Languages.Properties.Resources.errorInvalidCharsInNumber);
                    }
                    else if (number.Length >= 4 && number.Length <= 20)
                    {
                        isValid = true;
                        confBridgeError.SetError(tbNumber, string.Empty);
                    }
                    else
                    {
                        confBridgeError.SetError(tbNumber, Languages.Properties.Resources.errorDigitRange);
                    }
                }
            }
            return isValid;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // The raw text, not the whitespace-stripped form used for validation, is what gets
            // matched and later cleaned.
            string number = tbNumber.Text;
            OutlookLocale locale = new OutlookLocale();
            MatchingProperties newProperties = new MatchingProperties(locale, false, false);
            newProperties[MatchingProperties.ValidationTest.allowPostalCodes] = false;
            List<MatchedElement> elements = MatchedElement.FindElements(number, newProperties);
            // When nothing matches under the current Outlook locale, the search is repeated once
            // with a locale built from country code "1", with postal codes still disallowed.
            if (elements.Count == 0 && locale.CountryCode != "1")
            {
                // Try again with default country code 
                locale = new OutlookLocale("1");
                newProperties = new MatchingProperties(locale, false, false);
                newProperties[MatchingProperties.ValidationTest.allowPostalCodes] = false;
                elements = MatchedElement.FindElements(number, newProperties);
            }
            
            if (elements.Count == 1)
            {
                // The "tel:" prefix is removed from the match's call form before comparison; the
                // user is asked only when the cleaned forms differ.
                string normalisedNum = elements[0].CallElement.Replace("tel:",string.Empty);
                if (normalisedNum.CleanNumber() != number.CleanNumber())
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        string.Format(Languages.Properties.Resources.promptReplaceNumber, 
                        number, normalisedNum), 
                        Languages.Properties.Resources.titleConferenceBridge,
                        MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Question);
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        number = normalisedNum;
                    }
                }
                // Whichever number is kept is stored cleaned, together with the description as
                // typed.
                accessNumber = new AccessNumber(number.CleanNumber(), tbDescription.Text);
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Zero or several matches land here; answering No leaves the dialog open for
                // editing.
                DialogResult result = System.Windows.Forms.MessageBox.Show(
                    string.Format(Languages.Properties.Resources.propmptNotaValidNumber, number), 
                    Languages.Properties.Resources.titleConferenceBridge, 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    accessNumber = new AccessNumber(number.CleanNumber(), tbDescription.Text);
                    Close();
                }
            }
        }
    }
}
