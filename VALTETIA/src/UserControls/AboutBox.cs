using System;
using System.Drawing;
using System.Windows.Forms;
using VALTETIA.Common;
using VALTETIA.Languages;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// The about box of every VALTETIA application: the product, the application it was opened
    /// from, the suite's version and release and the copyright. Display shows it modally.
    /// </summary>
    public class AboutBox : Form, IAboutBox
    {
        private GradiantPanel gpAbout;
        private Label lbProduct;
        private Label lbApplication;
        private Label lbVersionCaption;
        private Label lbVersion;
        private Label lbReleaseCaption;
        private Label lbRelease;
        private Label lbCopyright;
        private Button btOk;

        public AboutBox(string appName)
        {
            // Runs before the texts below are read from Resources.
            LangUtils.SetupLanguagePack();
            this.InitializeComponent();

            // Set after InitializeComponent, which creates the labels.
            this.Text = global::VALTETIA.Languages.Properties.Resources.aboutTitle;
            this.lbProduct.Text = global::VALTETIA.Languages.Properties.Resources.trademark;
            this.lbApplication.Text = appName;
            this.lbVersionCaption.Text = global::VALTETIA.Languages.Properties.Resources.lblVersion;
            this.lbVersion.Text = ApplicationData.VersionFullFourPart;
            this.lbReleaseCaption.Text = global::VALTETIA.Languages.Properties.Resources.lblRelease;
            this.lbRelease.Text = ApplicationData.VersionGaldeviaRelease;
            this.lbCopyright.Text = global::VALTETIA.Languages.Properties.Resources.copyrightNotice;
        }

        public void Display()
        {
            // Modal, without an owner.
            this.ShowDialog();
        }

        /// <summary>
        /// The OK button is both the accept and the cancel button, so Enter and Escape both close
        /// with OK. The labels are transparent so the panel gradient shows behind them.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpAbout = new GradiantPanel();
            this.lbProduct = new Label();
            this.lbApplication = new Label();
            this.lbVersionCaption = new Label();
            this.lbVersion = new Label();
            this.lbReleaseCaption = new Label();
            this.lbRelease = new Label();
            this.lbCopyright = new Label();
            this.btOk = new Button();
            this.gpAbout.SuspendLayout();
            this.SuspendLayout();

            this.gpAbout.BorderColor = Color.Gray;
            this.gpAbout.GradientStartColor = Color.White;
            this.gpAbout.GradientEndColor = Color.SteelBlue;
            this.gpAbout.RoundCornerRadius = 15;
            this.gpAbout.Location = new Point(8, 8);
            this.gpAbout.Size = new Size(340, 170);
            this.gpAbout.Controls.AddRange(new Control[] { this.lbProduct, this.lbApplication, this.lbVersionCaption, this.lbVersion, this.lbReleaseCaption, this.lbRelease, this.lbCopyright });

            this.lbProduct.AutoSize = true;
            this.lbProduct.BackColor = Color.Transparent;
            this.lbProduct.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.lbProduct.Location = new Point(14, 12);
            this.lbApplication.AutoSize = true;
            this.lbApplication.BackColor = Color.Transparent;
            this.lbApplication.Font = new Font("Microsoft Sans Serif", 10F);
            this.lbApplication.Location = new Point(16, 42);
            this.lbVersionCaption.AutoSize = true;
            this.lbVersionCaption.BackColor = Color.Transparent;
            this.lbVersionCaption.Location = new Point(16, 72);
            this.lbVersion.AutoSize = true;
            this.lbVersion.BackColor = Color.Transparent;
            this.lbVersion.Location = new Point(110, 72);
            this.lbReleaseCaption.AutoSize = true;
            this.lbReleaseCaption.BackColor = Color.Transparent;
            this.lbReleaseCaption.Location = new Point(16, 92);
            this.lbRelease.AutoSize = true;
            this.lbRelease.BackColor = Color.Transparent;
            this.lbRelease.Location = new Point(110, 92);
            this.lbCopyright.BackColor = Color.Transparent;
            this.lbCopyright.Location = new Point(16, 120);
            this.lbCopyright.Size = new Size(310, 36);

            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Location = new Point(273, 186);
            this.btOk.Size = new Size(75, 26);
            this.btOk.Text = "OK";

            this.AcceptButton = this.btOk;
            this.CancelButton = this.btOk;
            this.BackColor = Color.White;
            this.ClientSize = new Size(356, 220);
            this.Controls.Add(this.gpAbout);
            this.Controls.Add(this.btOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.gpAbout.ResumeLayout(false);
            this.gpAbout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
