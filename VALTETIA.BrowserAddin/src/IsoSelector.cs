using System;
using System.Drawing;
using System.Windows.Forms;
using VALTETIA.BrowserAddin.Properties;
using VALTETIA.Common;
using VALTETIA.Languages;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Country picker for the page locale: lists every country with its flag. OK closes it with
    /// DialogResult.OK and the chosen country in SelectedCountry.
    /// </summary>
    public class IsoSelector : Form
    {
        /// <summary>
        /// Fields are created and laid out in InitializeComponent; the constructor then fills in
        /// texts and items.
        /// </summary>
        private Label lblPageLocaleSelector;
        private ListView listViewCountries;
        private ImageList imageListFlags;
        private FlowLayoutPanel panelButtons;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// The chosen country, null when none is selected.
        /// </summary>
        public CountryName SelectedCountry
        {
            get
            {
                // MultiSelect is off, so at most one item is selected; its Tag holds the
                // CountryName set when the list is filled.
                return listViewCountries.SelectedItems.Count > 0 ? (CountryName)listViewCountries.SelectedItems[0].Tag : null;
            }
        }

        public IsoSelector()
        {
            // Runs before the localized texts below are read.
            LangUtils.SetupLanguagePack();
            InitializeComponent();

            Text = Languages.Properties.Resources.titlePageLocaleSelector;
            lblPageLocaleSelector.Text = Languages.Properties.Resources.lblPageLocaleSelector;
            buttonOK.Text = Languages.Properties.Resources.btnOK;
            buttonCancel.Text = Languages.Properties.Resources.btnCancel;

            foreach (CountryName country in CountryNames.Instance.Countries)
            {
                // A country without a flag bitmap is still listed; its image key is then absent
                // from the list, so the row shows no icon.
                Bitmap flag = Resources.ResourceManager.GetObject(country.Iso) as Bitmap;
                if (flag != null)
                {
                    imageListFlags.Images.Add(country.Iso, flag);
                }
                listViewCountries.Items.Add(new ListViewItem(country.Name, country.Iso) { Tag = country });
            }
        }

        private void InitializeComponent()
        {
            lblPageLocaleSelector = new Label();
            listViewCountries = new ListView();
            imageListFlags = new ImageList();
            panelButtons = new FlowLayoutPanel();
            buttonOK = new Button();
            buttonCancel = new Button();

            lblPageLocaleSelector.Dock = DockStyle.Top;
            lblPageLocaleSelector.Padding = new Padding(4);
            lblPageLocaleSelector.Height = 24;

            imageListFlags.ImageSize = new Size(16, 11);
            listViewCountries.Dock = DockStyle.Fill;
            listViewCountries.View = View.Details;
            listViewCountries.HeaderStyle = ColumnHeaderStyle.None;
            listViewCountries.Columns.Add(string.Empty, 240);
            listViewCountries.FullRowSelect = true;
            listViewCountries.MultiSelect = false;
            listViewCountries.HideSelection = false;
            listViewCountries.SmallImageList = imageListFlags;
            listViewCountries.DoubleClick += OnOkButtonClick;

            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.Height = 32;
            buttonCancel.Click += OnCancelButtonClick;
            buttonOK.Click += OnOkButtonClick;
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);

            ClientSize = new Size(280, 360);
            Controls.Add(listViewCountries);
            Controls.Add(panelButtons);
            Controls.Add(lblPageLocaleSelector);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Shows the picker without an owner.
        /// </summary>
        public void DisplaySelector()
        {
            StartPosition = FormStartPosition.CenterScreen;
            Show();
            BringToFront();
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // OK or a double-click with nothing selected leaves the picker open.
            if (SelectedCountry != null)
            {
                DialogResult = DialogResult.OK;
                // Close is called explicitly because setting DialogResult alone does not close a
                // form opened with Show.
                Close();
            }
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
