/*
 * Shows the help's index page in an embedded browser under a toolbar with a home button and an
 * optional about button. The constructor stores the index address, the allocator and the culture,
 * builds the controls, then navigates; home navigates back to the stored address.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using VALTETIA.Common;
using VALTETIA.Languages;
using VALTETIA.UserControls;

namespace VALTETIA.HelpLauncher
{
    /// <summary>
    /// The help window: the help's index page in a browser, a button back to it and, when an
    /// allocator is given, a button for the application's about box. Localised, its texts follow
    /// the user's UI culture (LangUtils); otherwise they are the neutral ones.
    /// </summary>
    public class HelpForm : Form
    {
        private readonly Uri indexHtml;
        private readonly IAboutBoxAllocator aboutBoxAllocator;
        private readonly CultureInfo culture;
        private ToolStripEx toolStrip;
        private ToolStripButton btHome;
        private ToolStripButton btAbout;
        private WebBrowser browser;

        public HelpForm(Uri indexHtml, IAboutBoxAllocator aboutBoxAllocatorOrNull, bool localised)
        {
            this.indexHtml = indexHtml;
            this.aboutBoxAllocator = aboutBoxAllocatorOrNull;
            // Must be set before InitializeComponent, which reads it to look up every toolbar and
            // window text.
            this.culture = localised ? LangUtils.CurrentUICulture : CultureInfo.InvariantCulture;
            this.InitializeComponent();
            this.browser.Url = indexHtml;
        }

        private void InitializeComponent()
        {
            this.toolStrip = new ToolStripEx();
            this.btHome = new ToolStripButton();
            this.btAbout = new ToolStripButton();
            this.browser = new WebBrowser();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            this.btHome.Name = "btHome";
            this.btHome.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btHome.Text = this.btHome.ToolTipText = LangUtils.GetString("helpHomeButtonTip", this.culture);
            this.btHome.Click += new EventHandler(this.OnHomeClick);

            this.btAbout.Name = "btAbout";
            this.btAbout.Alignment = ToolStripItemAlignment.Right;
            this.btAbout.Text = LangUtils.GetString("aboutBoxButton", this.culture);
            this.btAbout.Visible = this.aboutBoxAllocator != null;
            this.btAbout.Click += new EventHandler(this.OnAboutClick);

            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btHome, this.btAbout });

            this.browser.Dock = DockStyle.Fill;
            this.browser.Name = "browser";

            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.browser);
            this.Controls.Add(this.toolStrip);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = LangUtils.GetString("helpTitle", this.culture);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnHomeClick(object sender, EventArgs e)
        {
            this.browser.Url = this.indexHtml;
        }

        private void OnAboutClick(object sender, EventArgs e)
        {
            // Reached only through btAbout, which is hidden when no allocator was given, so the
            // allocator is non-null here.
            this.aboutBoxAllocator.AboutBox.Display();
        }
    }
}
