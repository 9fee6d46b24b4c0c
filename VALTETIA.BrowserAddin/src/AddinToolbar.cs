namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Runtime.InteropServices;

    using System.Windows.Forms;

    /// <summary>
    /// Browser toolbar.
    /// </summary>
    [Guid("72188C15-44B0-4DDF-9ADF-0F6AF46FFD28")]
    [BandObject(BandObjectStyle.Horizontal | BandObjectStyle.ExplorerToolbar)]
    [ComVisible(true)]
    public class AddinToolbar : BandObject, IWin32Window, Common.IAboutBoxAllocator
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Each read builds a new about box; nothing is cached.
        /// </summary>
        public Common.IAboutBox AboutBox
        {
            get { return new UserControls.AboutBox(Languages.Properties.Resources.AppBrowserAddin); }
        }

        /// <summary>
        /// Holds the URL and ISO codes of the page the toolbar shows. It keeps its defaults until a
        /// helper reports a page.
        /// </summary>
        private ToolbarConfig currentConfig = new ToolbarConfig();
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The main toolstrip.
        /// </summary>
        private ToolStrip BrowserAddinToolStrip;

        /// <summary>
        /// The application status button (turning VALTETIA on or off).
        /// </summary>
        private ToolStripButton ApplicationStatusButton;

        /// <summary>
        /// The page status button (blocked or not).
        /// </summary>
        private ToolStripButton PageStatusButton;

        /// <summary>
        /// The company logo label.
        /// </summary>
        private ToolStripLabel CompanyLogo;

        /// <summary>
        /// The help button.
        /// </summary>
        private ToolStripButton HelpButton;

        /// <summary>
        /// Straight division line between the company logo and the App status button.
        /// </summary>
        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Straight division line between the App status button and the IP Country button.
        /// </summary>
        private ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// IP to Country configuration drop down.
        /// </summary>
        private ToolStripDropDownButton IsoDropDownButton;

        /// <summary>
        /// The info button.
        /// </summary>
        private ToolStripButton InfoButton;

        /// <summary>
        /// The CSS button.
        /// </summary>
        private ToolStripButton CssButton;

        /// <summary>
        /// Straight division line between the CSS button and the info button.
        /// </summary>
        private ToolStripSeparator toolStripSeparator3;

        private ContextMenuStrip toolbarContextMenu;

        private ToolStripMenuItem hideToolStripMenuItem;

        private IsoDropDownMenu isoMenu;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The configuration manager is a singleton, so this handler has to be removed here or
            // the disposed toolbar would keep receiving updates.
            if (disposing)
            {
                ConfigurationManager.Instance.ConfigurationUpdated -= OnConfigurationUpdated;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.BrowserAddinToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolbarContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CompanyLogo = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ApplicationStatusButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.IsoDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.PageStatusButton = new System.Windows.Forms.ToolStripButton();
            this.CssButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.InfoButton = new System.Windows.Forms.ToolStripButton();
            this.HelpButton = new System.Windows.Forms.ToolStripButton();
            this.BrowserAddinToolStrip.SuspendLayout();
            this.toolbarContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // BrowserAddinToolStrip
            // 
            this.BrowserAddinToolStrip.ContextMenuStrip = this.toolbarContextMenu;
            this.BrowserAddinToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BrowserAddinToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.BrowserAddinToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CompanyLogo,
            this.toolStripSeparator1,
            this.ApplicationStatusButton,
            this.toolStripSeparator2,
            this.IsoDropDownButton,
            this.PageStatusButton,
            this.CssButton,
            this.toolStripSeparator3,
            this.InfoButton,
            this.HelpButton});
            this.BrowserAddinToolStrip.Location = new System.Drawing.Point(0, 0);
            this.BrowserAddinToolStrip.MinimumSize = new System.Drawing.Size(295, 25);
            this.BrowserAddinToolStrip.Name = "BrowserAddinToolStrip";
            this.BrowserAddinToolStrip.Size = new System.Drawing.Size(295, 25);
            this.BrowserAddinToolStrip.TabIndex = 0;
            this.BrowserAddinToolStrip.Text = "toolStrip1";
            // 
            // toolbarContextMenu
            // 
            this.toolbarContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideToolStripMenuItem});
            this.toolbarContextMenu.Name = "toolbarContextMenu";
            this.toolbarContextMenu.ShowImageMargin = false;
            this.toolbarContextMenu.Size = new System.Drawing.Size(82, 26);
            // 
            // hideToolStripMenuItem
            // 
            this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            this.hideToolStripMenuItem.Size = new System.Drawing.Size(81, 22);
            this.hideToolStripMenuItem.Text = "Hide";
            this.hideToolStripMenuItem.Click += new System.EventHandler(this.OnHideBrowserBarClick);
            // 
            // CompanyLogo
            // 
            this.CompanyLogo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CompanyLogo.Image = global::VALTETIA.BrowserAddin.Properties.Resources.avayared;
            this.CompanyLogo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.CompanyLogo.Name = "CompanyLogo";
            this.CompanyLogo.Size = new System.Drawing.Size(71, 22);
            this.CompanyLogo.Text = "toolStripLabel1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // ApplicationStatusButton
            // 
            this.ApplicationStatusButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ApplicationStatusButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.On;
            this.ApplicationStatusButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ApplicationStatusButton.Name = "ApplicationStatusButton";
            this.ApplicationStatusButton.Size = new System.Drawing.Size(23, 22);
            this.ApplicationStatusButton.Text = "toolStripButton1";
            this.ApplicationStatusButton.Click += new System.EventHandler(this.OnApplicationStatusButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // IsoDropDownButton
            // 
            this.IsoDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.IsoDropDownButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.unknown;
            this.IsoDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.IsoDropDownButton.Name = "IsoDropDownButton";
            this.IsoDropDownButton.ShowDropDownArrow = false;
            this.IsoDropDownButton.Size = new System.Drawing.Size(20, 22);
            this.IsoDropDownButton.Text = "toolStripDropDownButton1";
            // 
            // PageStatusButton
            // 
            this.PageStatusButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PageStatusButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.PageAllowed;
            this.PageStatusButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PageStatusButton.Name = "PageStatusButton";
            this.PageStatusButton.Size = new System.Drawing.Size(23, 22);
            this.PageStatusButton.Text = "toolStripButton1";
            this.PageStatusButton.Click += new System.EventHandler(this.OnPageStatusButtonClick);
            // 
            // CssButton
            // 
            this.CssButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CssButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.CssButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.css;
            this.CssButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CssButton.Name = "CssButton";
            this.CssButton.Size = new System.Drawing.Size(23, 22);
            this.CssButton.Text = "toolStripDropDownButton1";
            this.CssButton.Click += new System.EventHandler(this.OnCssButtonClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // InfoButton
            // 
            this.InfoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InfoButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.info;
            this.InfoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.InfoButton.Name = "InfoButton";
            this.InfoButton.Size = new System.Drawing.Size(23, 22);
            this.InfoButton.Text = "toolStripButton1";
            this.InfoButton.Click += new System.EventHandler(this.OnInfoButtonClick);
            // 
            // HelpButton
            // 
            this.HelpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.HelpButton.Image = global::VALTETIA.BrowserAddin.Properties.Resources.Help;
            this.HelpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.Size = new System.Drawing.Size(23, 22);
            this.HelpButton.Text = "toolStripButton1";
            this.HelpButton.ToolTipText = "tip1";
            this.HelpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // AddinToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.BrowserAddinToolStrip);
            this.MinimumSize = new System.Drawing.Size(295, 25);
            MinSize = new System.Drawing.Size(295, 25);
            this.Name = "AddinToolbar";
            this.Size = new System.Drawing.Size(295, 25);
            this.BrowserAddinToolStrip.ResumeLayout(false);
            this.BrowserAddinToolStrip.PerformLayout();
            this.toolbarContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Constructor for the browser toolbar.
        /// 
        /// Sets default visual styles and calls InitializeComponent.  Also sets up the 
        /// language pack, the logger, the configuration handling and the IP to Country 
        /// update check.
        /// </summary>
        public AddinToolbar()
        {
            // Visual styles have to be enabled before InitializeComponent creates the controls, or
            // they render unstyled.
            Application.EnableVisualStyles();
            InitializeComponent();

            // Any failure is logged and swallowed. The toolbar is still created, but every step
            // after the failing one is skipped, such as tooltips and the update check.
            try
            {
                Languages.LangUtils.SetupLanguagePack();

                Load += OnAddinToolbarLoad;

                ConfigurationManager.Instance.ConfigureLogger();

                // isoMenu has to exist before the call below, because OnConfigurationUpdated calls
                // isoMenu.Update.
                isoMenu = new IsoDropDownMenu(IsoDropDownButton, currentConfig.DefaultIso);
                isoMenu.DefaultIsoClick += OnDefaultIsoClick;
                isoMenu.OverrideIsoClick += OnOverrideIsoClick;
                // Applies the current configuration once so the buttons show the real state before
                // any update event arrives.
                OnConfigurationUpdated(this, ConfigurationManager.Instance.Configuration);

                ExplorerAttached += OnExplorerAttached;
                ConfigurationManager.Instance.ConfigurationUpdated += OnConfigurationUpdated;

                HelpButton.ToolTipText = Languages.Properties.Resources.browserHelpBtn;
                InfoButton.ToolTipText = Languages.Properties.Resources.browserInfoBtn;
                CssButton.ToolTipText = Languages.Properties.Resources.browserCssBtn;
                IsoDropDownButton.ToolTipText = Languages.Properties.Resources.browserIsoUnknownBtn;
                PageStatusButton.Image = Properties.Resources.PageAllowed;
                PageStatusButton.ToolTipText = Languages.Properties.Resources.pageStatusNotBlocked;

                hideToolStripMenuItem.Text = Languages.Properties.Resources.menuHideToolbar;

                Common.IpToCountryUpdater.CheckForUpdates();
            }
            catch (Exception exc)
            {
                logger.Error("AddinToolbar failure.", exc);
            }
        }

        private void OnAddinToolbarLoad(object sender, EventArgs e)
        {
            // ToolStripManager.Renderer is static. It applies to every tool strip in the process
            // that uses the manager render mode, not just this one.
            ToolStripManager.Renderer = new Office2007Renderer.Office2007Renderer();
        }

        private void OnConfigurationUpdated(object sender, BrowserConfiguration config)
        {
            try
            {
                ApplicationStatusButton.Image = (config.Enabled) ? Properties.Resources.On : Properties.Resources.Off;
                ApplicationStatusButton.ToolTipText =
                    (config.Enabled) ? Languages.Properties.Resources.applicationStatusEnabled : Languages.Properties.Resources.applicationStatusDisabled;

                // When the current URL has no override, the indexer yields null and the default
                // ISO is used.
                currentConfig.Iso = config.IsoOverride[currentConfig.Url] ?? currentConfig.DefaultIso;

                // When disabled, the page status and CSS buttons are disabled and the ISO menu is
                // updated as unavailable, whatever the block list holds.
                if (config.Enabled)
                {
                    var blocked = config.Blocked[currentConfig.Url];

                    PageStatusButton.Enabled = true;
                    PageStatusButton.Image = (blocked) ? Properties.Resources.PageBlocked : Properties.Resources.PageAllowed;
                    PageStatusButton.ToolTipText =
                        (blocked) ? Languages.Properties.Resources.pageStatusBlocked : Languages.Properties.Resources.pageStatusNotBlocked;

                    CssButton.Enabled = true;
                    // The ISO menu is available only on pages that are not blocked.
                    isoMenu.Update(!blocked, currentConfig.DefaultIso, currentConfig.Iso);
                }
                else
                {
                    PageStatusButton.Image = Properties.Resources.PageAllowed;
                    PageStatusButton.Enabled = false;
                    CssButton.Enabled = false;
                    isoMenu.Update(false, currentConfig.DefaultIso, currentConfig.Iso);
                }
            }
            catch (Exception e)
            {
                logger.Error("OnConfigurationUpdated failure.", e);
            }
        }

        /// <summary>
        /// Registers this toolbar with the browser.
        /// </summary>
        /// <param name="t">Type of .NET COM object being registered.</param>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            AddinInstaller.Register(t);
        }

        /// <summary>
        /// Unregisters this toolbar with the browser.
        /// </summary>
        /// <param name="t">Type of .NET COM object being unregistered.</param>
        [ComUnregisterFunction]
        public static void Unregister(Type t)
        {
            AddinInstaller.Unregister(t);
        }

        /// <summary>
        /// If the explorer window is up and available, adds events the helper classes
        /// are listening on to fire when the page export status changes.
        /// </summary>
        /// <param name="sender">Object calling this function.</param>
        /// <param name="e">Additional information about the explorer event.</param>
        private void OnExplorerAttached(object sender, EventArgs e)
        {
            // The handler is registered under this toolbar's host window handle.
            BrowserHelperEventManager.Instance.AddHelperUpdatedHandler(HostExplorer.HWND, OnHelperChanged);
            // Replays the helper that is already active, so a toolbar attached after a page loaded
            // does not wait for the next helper update.
            HelperUpdatedEventArgs helper = BrowserHelperEventManager.Instance.ActiveHelper;
            if (helper != null)
            {
                OnHelperChanged(this, helper);
            }
        }

        private void OnHelperChanged(object sender, HelperUpdatedEventArgs e)
        {
            try
            {
                currentConfig.Url = e.Url;

                // Only two-character codes are kept. For example, "de" stays "de", while "" or
                // "deu" becomes "unknown". A null code throws, and the catch below logs it.
                currentConfig.Iso = e.Iso.Length == 2 ? e.Iso : "unknown";
                currentConfig.DefaultIso = e.DefaultIso.Length == 2 ? e.DefaultIso : "unknown";

                var config = ConfigurationManager.Instance.Configuration;
                // When disabled, only the URL and ISO codes are stored. The buttons keep the state
                // OnConfigurationUpdated gave them.
                if (config.Enabled)
                {
                    var blocked = config.Blocked[currentConfig.Url];

                    PageStatusButton.Image = (blocked) ? Properties.Resources.PageBlocked : Properties.Resources.PageAllowed;
                    PageStatusButton.ToolTipText =
                        (blocked) ? Languages.Properties.Resources.pageStatusBlocked : Languages.Properties.Resources.pageStatusNotBlocked;

                    isoMenu.Update(!blocked, currentConfig.DefaultIso, currentConfig.Iso);
                }

                ExternalConfigurationChanges.Start();
            }
            catch (Exception exc)
            {
                logger.Error("OnHelperChanged failure.", exc);
            }
        }

        private void OnApplicationStatusButtonClick(object sender, EventArgs e)
        {
            try
            {
                var config = ConfigurationManager.Instance.Configuration;
                // This only flips the stored flag. The button image and tooltip are set in
                // OnConfigurationUpdated.
                config.Enabled = !config.Enabled;
                ConfigurationManager.Instance.UpdateConfiguration(config);
            }
            catch (Exception exc)
            {
                logger.Error("OnApplicationStatusButtonClick failure.", exc);
            }
        }

        private void OnPageStatusButtonClick(object sender, EventArgs e)
        {
            try
            {
                var config = ConfigurationManager.Instance.Configuration;
                var statusBlocked = config.Blocked[currentConfig.Url];

                // Toggles the current URL in the block list. Blocked then adds or removes it
                // through its own operators.
                if (statusBlocked)
                {
                    config.Blocked -= currentConfig.Url;
                }
                else
                {
                    config.Blocked += currentConfig.Url;
                }
                
                ConfigurationManager.Instance.UpdateConfiguration(config);
            }
            catch (Exception exc)
            {
                logger.Error("OnPageStatusButtonClick failure.", exc);
            }
        }

        private void OnOverrideIsoClick(object sender, EventArgs e)
        {
            try
            {
                // Only CountryName senders carry an ISO code; other senders are ignored.
                if (sender is Common.CountryName)
                {
                    var countryName = sender as Common.CountryName;
                    var config = ConfigurationManager.Instance.Configuration;
                    config.IsoOverride[currentConfig.Url] = countryName.Iso;
                    ConfigurationManager.Instance.UpdateConfiguration(config);
                }
            }
            catch (Exception exc)
            {
                logger.Error("OnOverrideIsoClick failure.", exc);
            }
        }

        private void OnDefaultIsoClick(object sender, EventArgs e)
        {
            try
            {
                if (sender is IsoMenuItem)
                {
                    var config = ConfigurationManager.Instance.Configuration;
                    // Stores an empty string for the current URL instead of a country code.
                    config.IsoOverride[currentConfig.Url] = String.Empty;
                    ConfigurationManager.Instance.UpdateConfiguration(config);
                }
            }
            catch (Exception exc)
            {
                logger.Error("OnDefaultIsoClick failure.", exc);
            }
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            // Help is looked up in the "Help" folder under the install directory.
            var fullPath = HelpLauncher.Launcher.BuildPathFromConfig(System.IO.Path.Combine(ConfigurationManager.Instance.InstallDirectory, "Help"));
            HelpLauncher.Launcher.ShowHelp(fullPath, this, true);
        }

        private void OnInfoButtonClick(object sender, EventArgs e)
        {
            AboutBox.Display();
        }

        private void OnCssButtonClick(object sender, EventArgs e)
        {
            PageMarkingStyleSelector.Display();
        }

        private void OnHideBrowserBarClick(object sender, EventArgs e)
        {
            this.HideBrowserBar();
        }
    }
}
