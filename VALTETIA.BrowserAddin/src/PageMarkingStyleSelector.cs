/*
 * Shows a single modeless dialog for picking the page marking background and foreground colours
 * and writes the choice into the browser configuration. Display reads the stored Css colours into
 * a PageMarkingStyle, gets the shared form through the lazily created Form property and hands the
 * style to DisplaySelector. In the dialog, the combo box switches between the None, Basic and
 * Custom modes, and the radio buttons choose which colour those controls edit. Each handler writes
 * into SelectedStyle and the preview panel. Closing with OK saves SelectedStyle in FormClosing,
 * losing focus closes the form, and FormClosed clears the static reference so the next Display
 * builds a new instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using VALTETIA.CustomConfiguration.Configuration;
using VALTETIA.Languages;
using VALTETIA.Logging;
using VALTETIA.UserControls;
using System.Collections;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Dialog to display options for selecting a color.
    /// </summary>
    public class PageMarkingStyleSelector : Form
    {
        /// <summary>
        /// Object to provide locking semantics for <see cref="Form"/>.
        /// </summary>
        private static object formLock = new object();

        /// <summary>
        /// Singleton form.
        /// </summary>
        private static PageMarkingStyleSelector selectorForm = null;

        /// <summary>
        /// Utility collection for quickly determining if a KnownColor is in our main set.
        /// </summary>
        private static readonly HashSet<KnownColor> knownColors = new HashSet<KnownColor>()
        {
            // The following are 'known colors'
            KnownColor.Green,
            KnownColor.Magenta,
            KnownColor.Orange,
            KnownColor.Purple,
            KnownColor.Red,
            KnownColor.Black,
            KnownColor.Blue,
            KnownColor.Brown,
            KnownColor.Cyan,
            KnownColor.Gray,
            KnownColor.Yellow,
            KnownColor.White
        };
 
        private System.ComponentModel.IContainer components;
        private GradiantPanel gradiantPanel1;
        private System.Windows.Forms.ListBox listBoxColors;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private GradiantPanel gpColorDisplay;
        private Label lbText;        
        private RadioButton rbForeground;
        private RadioButton rbBackground;
        private GradiantPanel gradiantPanel2;
        private Label lblGreen;
        private NumericUpDown numericGreen;
        private Label lblBlue;
        private NumericUpDown numericBlue;
        private Label lblRed;
        private NumericUpDown numericRed;
        private GradiantPanel gpColorSelection;
        private ComboBox comboBoxColor;
        private GradiantPanel gradiantPanel3;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Utility hashtable for converting from colors in our main set to the string they map to.
        /// </summary>
        private Hashtable colorMap;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit Dispose (disposing true), not from a
            // finalizer; base.Dispose then disposes the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gradiantPanel1 = new VALTETIA.UserControls.GradiantPanel();
            this.gradiantPanel3 = new VALTETIA.UserControls.GradiantPanel();
            this.rbBackground = new System.Windows.Forms.RadioButton();
            this.rbForeground = new System.Windows.Forms.RadioButton();
            this.gpColorSelection = new VALTETIA.UserControls.GradiantPanel();
            this.comboBoxColor = new System.Windows.Forms.ComboBox();
            this.lblGreen = new System.Windows.Forms.Label();
            this.numericBlue = new System.Windows.Forms.NumericUpDown();
            this.numericRed = new System.Windows.Forms.NumericUpDown();
            this.numericGreen = new System.Windows.Forms.NumericUpDown();
            this.lblRed = new System.Windows.Forms.Label();
            this.lblBlue = new System.Windows.Forms.Label();
            this.listBoxColors = new System.Windows.Forms.ListBox();
            this.gpColorDisplay = new VALTETIA.UserControls.GradiantPanel();
            this.lbText = new System.Windows.Forms.Label();
            this.gradiantPanel2 = new VALTETIA.UserControls.GradiantPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.gradiantPanel1.SuspendLayout();
            this.gradiantPanel3.SuspendLayout();
            this.gpColorSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericBlue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericGreen)).BeginInit();
            this.gpColorDisplay.SuspendLayout();
            this.gradiantPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradiantPanel1
            // 
            this.gradiantPanel1.BorderColor = System.Drawing.Color.Gray;
            this.gradiantPanel1.Controls.Add(this.gradiantPanel3);
            this.gradiantPanel1.Controls.Add(this.gpColorSelection);
            this.gradiantPanel1.Controls.Add(this.gpColorDisplay);
            this.gradiantPanel1.GradientEndColor = System.Drawing.Color.CornflowerBlue;
            this.gradiantPanel1.GradientStartColor = System.Drawing.Color.LightBlue;
            this.gradiantPanel1.Image = null;
            this.gradiantPanel1.Image2 = null;
            this.gradiantPanel1.Image2Location = new System.Drawing.Point(8, 4);
            this.gradiantPanel1.ImageLocation = new System.Drawing.Point(4, 4);
            this.gradiantPanel1.Location = new System.Drawing.Point(5, 4);
            this.gradiantPanel1.Name = "gradiantPanel1";
            this.gradiantPanel1.RoundCornerRadius = 15;
            this.gradiantPanel1.Size = new System.Drawing.Size(286, 262);
            this.gradiantPanel1.TabIndex = 0;
            // 
            // gradiantPanel3
            // 
            this.gradiantPanel3.BackColor = System.Drawing.Color.Transparent;
            this.gradiantPanel3.BorderColor = System.Drawing.Color.Gray;
            this.gradiantPanel3.Controls.Add(this.rbBackground);
            this.gradiantPanel3.Controls.Add(this.rbForeground);
            this.gradiantPanel3.GradientEndColor = System.Drawing.Color.White;
            this.gradiantPanel3.GradientStartColor = System.Drawing.Color.White;
            this.gradiantPanel3.Image = null;
            this.gradiantPanel3.Image2 = null;
            this.gradiantPanel3.Image2Location = new System.Drawing.Point(8, 4);
            this.gradiantPanel3.ImageLocation = new System.Drawing.Point(4, 4);
            this.gradiantPanel3.Location = new System.Drawing.Point(6, 192);
            this.gradiantPanel3.Name = "gradiantPanel3";
            this.gradiantPanel3.RoundCornerRadius = 15;
            this.gradiantPanel3.Size = new System.Drawing.Size(270, 57);
            this.gradiantPanel3.TabIndex = 11;
            // 
            // rbBackground
            // 
            this.rbBackground.AutoSize = true;
            this.rbBackground.BackColor = System.Drawing.Color.Transparent;
            this.rbBackground.Checked = true;
            this.rbBackground.Location = new System.Drawing.Point(11, 6);
            this.rbBackground.Name = "rbBackground";
            this.rbBackground.Size = new System.Drawing.Size(110, 17);
            this.rbBackground.TabIndex = 0;
            this.rbBackground.TabStop = true;
            this.rbBackground.Text = "Background Color";
            this.rbBackground.UseVisualStyleBackColor = false;
            this.rbBackground.CheckedChanged += new System.EventHandler(this.OnBackgroundCheckedChanged);
            // 
            // rbForeground
            // 
            this.rbForeground.AutoSize = true;
            this.rbForeground.BackColor = System.Drawing.Color.Transparent;
            this.rbForeground.Location = new System.Drawing.Point(11, 29);
            this.rbForeground.Name = "rbForeground";
            this.rbForeground.Size = new System.Drawing.Size(106, 17);
            this.rbForeground.TabIndex = 1;
            this.rbForeground.Text = "Foreground Color";
            this.rbForeground.UseVisualStyleBackColor = false;
            this.rbForeground.CheckedChanged += new System.EventHandler(this.OnForegroundCheckedChanged);
            // 
            // gpColorSelection
            // 
            this.gpColorSelection.BackColor = System.Drawing.Color.Transparent;
            this.gpColorSelection.BorderColor = System.Drawing.Color.Gray;
            this.gpColorSelection.Controls.Add(this.comboBoxColor);
            this.gpColorSelection.Controls.Add(this.lblGreen);
            this.gpColorSelection.Controls.Add(this.numericBlue);
            this.gpColorSelection.Controls.Add(this.numericRed);
            this.gpColorSelection.Controls.Add(this.numericGreen);
            this.gpColorSelection.Controls.Add(this.lblRed);
            this.gpColorSelection.Controls.Add(this.lblBlue);
            this.gpColorSelection.Controls.Add(this.listBoxColors);
            this.gpColorSelection.GradientEndColor = System.Drawing.Color.White;
            this.gpColorSelection.GradientStartColor = System.Drawing.Color.White;
            this.gpColorSelection.Image = global::VALTETIA.BrowserAddin.Properties.Resources.color24;
            this.gpColorSelection.Image2 = null;
            this.gpColorSelection.Image2Location = new System.Drawing.Point(8, 4);
            this.gpColorSelection.ImageLocation = new System.Drawing.Point(4, 4);
            this.gpColorSelection.Location = new System.Drawing.Point(6, 46);
            this.gpColorSelection.Name = "gpColorSelection";
            this.gpColorSelection.RoundCornerRadius = 15;
            this.gpColorSelection.Size = new System.Drawing.Size(270, 140);
            this.gpColorSelection.TabIndex = 10;
            // 
            // comboBoxColor
            // 
            this.comboBoxColor.FormattingEnabled = true;
            this.comboBoxColor.Location = new System.Drawing.Point(35, 10);
            this.comboBoxColor.Name = "comboBoxColor";
            this.comboBoxColor.Size = new System.Drawing.Size(221, 21);
            this.comboBoxColor.TabIndex = 10;
            // 
            // lblGreen
            // 
            this.lblGreen.AutoSize = true;
            this.lblGreen.BackColor = System.Drawing.Color.Transparent;
            this.lblGreen.Location = new System.Drawing.Point(85, 74);
            this.lblGreen.Name = "lblGreen";
            this.lblGreen.Size = new System.Drawing.Size(36, 13);
            this.lblGreen.TabIndex = 6;
            this.lblGreen.Text = "Green";
            // 
            // numericBlue
            // 
            this.numericBlue.Location = new System.Drawing.Point(140, 98);
            this.numericBlue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericBlue.Name = "numericBlue";
            this.numericBlue.Size = new System.Drawing.Size(46, 20);
            this.numericBlue.TabIndex = 9;
            this.numericBlue.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            // 
            // numericRed
            // 
            this.numericRed.Location = new System.Drawing.Point(140, 42);
            this.numericRed.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericRed.Name = "numericRed";
            this.numericRed.Size = new System.Drawing.Size(46, 20);
            this.numericRed.TabIndex = 5;
            this.numericRed.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            // 
            // numericGreen
            // 
            this.numericGreen.Location = new System.Drawing.Point(140, 70);
            this.numericGreen.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericGreen.Name = "numericGreen";
            this.numericGreen.Size = new System.Drawing.Size(46, 20);
            this.numericGreen.TabIndex = 7;
            this.numericGreen.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            // 
            // lblRed
            // 
            this.lblRed.AutoSize = true;
            this.lblRed.BackColor = System.Drawing.Color.Transparent;
            this.lblRed.Location = new System.Drawing.Point(85, 46);
            this.lblRed.Name = "lblRed";
            this.lblRed.Size = new System.Drawing.Size(27, 13);
            this.lblRed.TabIndex = 4;
            this.lblRed.Text = "Red";
            // 
            // lblBlue
            // 
            this.lblBlue.AutoSize = true;
            this.lblBlue.BackColor = System.Drawing.Color.Transparent;
            this.lblBlue.Location = new System.Drawing.Point(85, 102);
            this.lblBlue.Name = "lblBlue";
            this.lblBlue.Size = new System.Drawing.Size(28, 13);
            this.lblBlue.TabIndex = 8;
            this.lblBlue.Text = "Blue";
            // 
            // listBoxColors
            // 
            this.listBoxColors.FormattingEnabled = true;
            this.listBoxColors.Location = new System.Drawing.Point(11, 42);
            this.listBoxColors.Name = "listBoxColors";
            this.listBoxColors.Size = new System.Drawing.Size(245, 82);
            this.listBoxColors.TabIndex = 3;
            this.listBoxColors.SelectedIndexChanged += new System.EventHandler(this.OnListBoxColorsSelectedIndexChanged);
            // 
            // gpColorDisplay
            // 
            this.gpColorDisplay.BackColor = System.Drawing.Color.Transparent;
            this.gpColorDisplay.BorderColor = System.Drawing.Color.Gray;
            this.gpColorDisplay.Controls.Add(this.lbText);
            this.gpColorDisplay.GradientEndColor = System.Drawing.Color.Gray;
            this.gpColorDisplay.GradientStartColor = System.Drawing.Color.Gray;
            this.gpColorDisplay.Image = null;
            this.gpColorDisplay.Image2 = null;
            this.gpColorDisplay.Image2Location = new System.Drawing.Point(8, 4);
            this.gpColorDisplay.ImageLocation = new System.Drawing.Point(4, 4);
            this.gpColorDisplay.Location = new System.Drawing.Point(6, 6);
            this.gpColorDisplay.Name = "gpColorDisplay";
            this.gpColorDisplay.RoundCornerRadius = 15;
            this.gpColorDisplay.ShadowOffset = 0;
            this.gpColorDisplay.Size = new System.Drawing.Size(265, 34);
            this.gpColorDisplay.TabIndex = 1;
            // 
            // lbText
            // 
            this.lbText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbText.Location = new System.Drawing.Point(0, 0);
            this.lbText.Name = "lbText";
            this.lbText.Size = new System.Drawing.Size(265, 34);
            this.lbText.TabIndex = 0;
            this.lbText.Text = "+00 00 000 0000";
            this.lbText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gradiantPanel2
            // 
            this.gradiantPanel2.BackColor = System.Drawing.Color.Transparent;
            this.gradiantPanel2.BorderColor = System.Drawing.Color.Gray;
            this.gradiantPanel2.Controls.Add(this.tableLayoutPanel1);
            this.gradiantPanel2.GradientEndColor = System.Drawing.Color.DimGray;
            this.gradiantPanel2.GradientStartColor = System.Drawing.Color.LightGray;
            this.gradiantPanel2.Image = null;
            this.gradiantPanel2.Image2 = null;
            this.gradiantPanel2.Image2Location = new System.Drawing.Point(8, 4);
            this.gradiantPanel2.ImageLocation = new System.Drawing.Point(4, 4);
            this.gradiantPanel2.Location = new System.Drawing.Point(5, 269);
            this.gradiantPanel2.Name = "gradiantPanel2";
            this.gradiantPanel2.RoundCornerRadius = 15;
            this.gradiantPanel2.Size = new System.Drawing.Size(286, 47);
            this.gradiantPanel2.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.buttonOK, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 5);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(275, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(272, 30);
            this.tableLayoutPanel1.TabIndex = 25;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOK.Location = new System.Drawing.Point(3, 2);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonOK.MaximumSize = new System.Drawing.Size(130, 0);
            this.buttonOK.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(130, 26);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "012345678901234567890123456789";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(139, 2);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonCancel.MaximumSize = new System.Drawing.Size(130, 0);
            this.buttonCancel.MinimumSize = new System.Drawing.Size(75, 0);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(130, 26);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "012345678901234567890123456789";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // PageMarkingStyleSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(294, 318);
            this.Controls.Add(this.gradiantPanel1);
            this.Controls.Add(this.gradiantPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PageMarkingStyleSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Color Selector";
            this.gradiantPanel1.ResumeLayout(false);
            this.gradiantPanel3.ResumeLayout(false);
            this.gradiantPanel3.PerformLayout();
            this.gpColorSelection.ResumeLayout(false);
            this.gpColorSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericBlue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericGreen)).EndInit();
            this.gpColorDisplay.ResumeLayout(false);
            this.gradiantPanel2.ResumeLayout(false);
            this.gradiantPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #region static methods

        /// <summary>
        /// Utility method to return the singleton form.
        /// </summary>
        private static PageMarkingStyleSelector Form
        {
            // The instance is built on first access and again after SelectorFormClosed has set the
            // field back to null. The three handlers are attached inside the lock while the
            // instance is created, so one form never gets them twice.
            get
            {
                // Simple lock idiom to avoid Monitor.Enter overhead
                if (selectorForm == null)
                {
                    lock (formLock)
                    {   // Second check for lock idiom
                        if (selectorForm == null)
                        {
                            selectorForm = new PageMarkingStyleSelector();
                            // Losing activation closes the form, so clicking elsewhere dismisses
                            // the dialog.
                            selectorForm.Deactivate += SelectorDeactivate;
                            selectorForm.FormClosing += SelectorFormClosing;
                            selectorForm.FormClosed += SelectorFormClosed;
                        }
                    }
                }
                return selectorForm;
            }
        }

        /// <summary>
        /// Event handler for form deactivation.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private static void SelectorDeactivate(object sender, EventArgs e)
        {
            if (selectorForm != null)
            {
                // A close that starts here leaves DialogResult at None for this modeless form, so
                // SelectorFormClosing does not write the configuration.
                selectorForm.Close();
            }
        }

        /// <summary>
        /// Event handler for form closing.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private static void SelectorFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only OnOkButtonClick sets OK. Cancel sets Cancel and deactivation leaves None, so
            // both of those close paths discard the edits.
            if (selectorForm.DialogResult == DialogResult.OK)
            {
                // Both Css colours are replaced, including Color.Empty when the None mode was
                // chosen for a channel, and the changed object is passed back through
                // UpdateConfiguration.
                BrowserConfiguration config = ConfigurationManager.Instance.Configuration;
                config.Css.BackgroundColor = selectorForm.SelectedStyle.Background;
                config.Css.ForegroundColor = selectorForm.SelectedStyle.Foreground;
                ConfigurationManager.Instance.UpdateConfiguration(config);
            }
        }

        /// <summary>
        /// Event handler for form having been closed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private static void SelectorFormClosed(object sender, FormClosedEventArgs e)
        {
            // Uses the same lock as the getter's second check. A form opened with Show is disposed
            // when it closes and cannot be shown again, so the next Display must build and wire a
            // new instance.
            lock (formLock)
            {
                selectorForm = null;
            }
        }

        /// <summary>
        /// Static method required to display the color selector dialog.
        /// </summary>
        public static void Display()
        {
            // Each call starts from the stored colours, even when the form is already open, so
            // unsaved edits in an open dialog are replaced.
            BrowserConfiguration config = ConfigurationManager.Instance.Configuration;
            PageMarkingStyle style = new PageMarkingStyle(config.Css.BackgroundColor, config.Css.ForegroundColor);
            // Form here is the static property above, not the System.Windows.Forms.Form type.
            Form.DisplaySelector(style);
        }

        #endregion

        #region instance methods

        /// <summary>
        /// Raw style set in this dialog.
        /// </summary>
        private PageMarkingStyle SelectedStyle { get; set; }

        /// <summary>
        /// Basic private constructor.
        /// </summary>
        private PageMarkingStyleSelector()
        {
            // Ensure language for utility method calls
            LangUtils.SetupLanguagePack();

            // Enable visual styles
            Application.EnableVisualStyles();

            // Initialize the basic form
            InitializeComponent();

            // Set the text from our language pack
            this.Text = Languages.Properties.Resources.titleStyleSelector;
            // The language pack texts replace the designer defaults for the title, radio buttons,
            // buttons and RGB labels.
            rbBackground.Text = Languages.Properties.Resources.lblBackgroundColor;
            rbForeground.Text = Languages.Properties.Resources.lblForegroundColor;
            buttonCancel.Text = Languages.Properties.Resources.btnCancel;
            buttonOK.Text = Languages.Properties.Resources.btnOK;
            lblRed.Text = Languages.Properties.Resources.lblRed;
            lblGreen.Text = Languages.Properties.Resources.lblGreen;
            lblBlue.Text = Languages.Properties.Resources.lblBlue;

            // Initialize the color map
            colorMap = new Hashtable();

            // Initialize the selected style
            SelectedStyle = new PageMarkingStyle();

            // Set the basic color list box handlers
            listBoxColors.FormattingEnabled = true;
            // Items stay KnownColor values, so the later casts of SelectedItem work; only the
            // shown text is translated.
            listBoxColors.Format += new ListControlConvertEventHandler(OnListBoxColorsFormat);

            // Populate the basic color list box
            foreach (KnownColor kc in knownColors)
            {
                Color c = Color.FromKnownColor(kc);
                // None of the twelve entries in knownColors is a system colour or Transparent, so
                // all twelve are added.
                if (!c.IsSystemColor && c != Color.Transparent)
                {
                    // Maps the ARGB value to the name so that a plain ARGB colour matches a named
                    // one. For example, Color.FromArgb(255, 0, 0) has IsKnownColor false but the
                    // same ToArgb as Red. The Contains guard keeps Add from throwing if two names
                    // share one value.
                    if (!colorMap.Contains(c.ToArgb())) colorMap.Add(c.ToArgb(), kc.ToString());
                    listBoxColors.Items.Add(kc);
                }
            }
            // Sorting runs after all items are added, so index 0 used later means the first item
            // in sorted order.
            listBoxColors.Sorted = true;

            // Set the color selector handlers
            comboBoxColor.FormattingEnabled = true;
            comboBoxColor.Format += new ListControlConvertEventHandler(OnColorComboBoxFormat);
            // Populate the color selector combobox
            foreach (PageStyleColor cf in Enum.GetValues(typeof(PageStyleColor)))
            {
                // Items are added in the enum's declared order, so index 0 selects the first
                // declared PageStyleColor.
                comboBoxColor.Items.Add(cf);
            }

            // Setup the default selections
            listBoxColors.SelectedIndex = 0;
            // InitializeComponent already hooked the list box handler, so selecting index 0 writes
            // that colour into the placeholder SelectedStyle; DisplaySelector replaces the style
            // before the form is shown. The combo handler is attached only after its first
            // selection, so this setup does not run OnColorSelectedIndexChanged.
            comboBoxColor.SelectedIndex = 0;
            comboBoxColor.SelectedIndexChanged += new EventHandler(OnColorSelectedIndexChanged);

            // Setup the default visibilities and enabled states
            listBoxColors.Visible = true;
            // A visible but disabled list matches the None state that UpdateStyle sets up.
            listBoxColors.Enabled = false;
            lblRed.Visible = lblBlue.Visible = lblGreen.Visible = false;
            numericRed.Visible = numericBlue.Visible = numericGreen.Visible = false;
            // Default to background for color selection
            rbBackground.Checked = true;

            // Hook the numeric value changed handler
            EventHandler numericValueChanged = new EventHandler(NumericValueChanged);
            // These are hooked last, so the designer's starting value of 255 in each spinner
            // raises no colour change.
            numericRed.ValueChanged += numericValueChanged;
            numericBlue.ValueChanged += numericValueChanged;
            numericGreen.ValueChanged += numericValueChanged;
        }

        /// <summary>
        /// Event handler to format colors for the list box in the language of choice.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnListBoxColorsFormat(object sender, ListControlConvertEventArgs e)
        {
            // The resource key is built from the enum name. For example, KnownColor.Red looks up
            // "colorRed" through LangUtils.GetString.
            if ((e.Value is KnownColor) && knownColors.Contains((KnownColor)e.Value))
            {
                e.Value = LangUtils.GetString(string.Format("color{0}", e.Value.ToString()));
            }
        }

        /// <summary>
        /// Event handler to format colors for the combo box in the language of choice.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnColorComboBoxFormat(object sender, ListControlConvertEventArgs e)
        {
            // Any item that is not a PageStyleColor keeps its default text.
            if (e.Value is PageStyleColor)
                e.Value = PageStyleColorDescription.Description((PageStyleColor)e.Value);
        }

        /// <summary>
        /// General method to display the selector dialog.
        /// </summary>
        /// <param name="initStyle">Initial selected page marking style.</param>
        private void DisplaySelector(PageMarkingStyle initStyle)
        {
            // The passed style becomes the object the handlers edit, and UpdateStyle sets the
            // controls to match the radio button that is currently checked.
            SelectedStyle = initStyle;
            UpdateStyle();
            // Replaces the designer's CenterParent. Show is modeless, so Display returns at once
            // and the result is handled in SelectorFormClosing.
            StartPosition = FormStartPosition.CenterScreen;
            Show();
            BringToFront();
        }

        /// <summary>
        /// Utility method to update the selector panel without changing the underlying style.
        /// </summary>
        private void UpdateStyle()
        {
            string colorName = string.Empty;
            // c is the colour of the channel being edited, while the preview always shows both
            // channels, with White and Black standing in for Empty.
            Color c = (rbBackground.Checked ? SelectedStyle.Background : SelectedStyle.Foreground);

            // Update preview
            gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor
                = (SelectedStyle.Background == Color.Empty ? Color.White : SelectedStyle.Background);
            lbText.ForeColor = (SelectedStyle.Foreground == Color.Empty ? Color.Black : SelectedStyle.Foreground);

            // Each SelectedItem assignment below fires OnColorSelectedIndexChanged when the mode
            // changes, and that handler rewrites SelectedStyle. The assignments that follow it
            // must therefore stay after it to restore c.
            if (c == Color.Empty)
            {   // No color selected
                // ColorNoneSelected runs only if the mode changes, and it writes Empty to the
                // current channel, which is already Empty here.
                comboBoxColor.SelectedItem = PageStyleColor.None;
                listBoxColors.Enabled = false;
                listBoxColors.Visible = true;
                lblRed.Visible = lblBlue.Visible = lblGreen.Visible = false;
                numericRed.Visible = numericBlue.Visible = numericGreen.Visible = false;
            }
            else
            {
                // A known colour outside the set, such as a system colour, gets its own name,
                // fails the knownColors check below and falls to Custom. Only a colour that is not
                // known is looked up by ARGB value.
                if (c.IsKnownColor) colorName = c.Name;
                else if (colorMap.Contains(c.ToArgb())) colorName = (string)colorMap[c.ToArgb()];

                // Quick check to see if the color is a known color
                if (!string.IsNullOrEmpty(colorName)
                    && Enum.IsDefined(typeof(KnownColor), colorName)
                    && knownColors.Contains((KnownColor)Enum.Parse(typeof(KnownColor), colorName)))
                {
                    // Switching to Basic runs ColorBasicSelected, which picks list index 0 and
                    // stores that colour. The SelectedItem assignment on the next steps then fires
                    // the list handler and stores c again.
                    comboBoxColor.SelectedItem = PageStyleColor.Basic;
                    listBoxColors.Enabled = listBoxColors.Visible = true;
                    lblRed.Visible = lblBlue.Visible = lblGreen.Visible = false;
                    numericRed.Visible = numericBlue.Visible = numericGreen.Visible = false;
                    listBoxColors.SelectedItem = (KnownColor)Enum.Parse(typeof(KnownColor), colorName);
                }
                else
                {
                    // Switching to Custom runs ColorCustomSelected, which stores the list's colour
                    // and fills the spinners with it. The assignments below overwrite both.
                    comboBoxColor.SelectedItem = PageStyleColor.Custom;
                    listBoxColors.Enabled = listBoxColors.Visible = false;
                    lblRed.Visible = lblBlue.Visible = lblGreen.Visible = true;
                    numericRed.Visible = numericBlue.Visible = numericGreen.Visible = true;
                    // Set the corresponding values. . .
                    numericRed.Value = c.R;
                    // Each assignment fires NumericValueChanged, which rebuilds the colour from
                    // all three spinners. For example, for c = (10, 20, 30) starting from (255,
                    // 255, 255), the steps store (10, 255, 255), then (10, 255, 30), then (10, 20,
                    // 30).
                    numericBlue.Value = c.B;
                    numericGreen.Value = c.G;
                }
            }
        }

        /// <summary>
        /// Event handler for color selection in the basic list box.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnListBoxColorsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are KnownColor values, so the cast holds whenever an item is selected.
            Color c = Color.FromKnownColor((KnownColor)listBoxColors.SelectedItem);
            // Only the channel chosen by the radio buttons changes; the other colour and its
            // preview stay as they are.
            if (rbBackground.Checked)
                gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor
                    = SelectedStyle.Background = c;
            else lbText.ForeColor = SelectedStyle.Foreground = c;
        }

        /// <summary>
        /// Event handler for numeric value changes in the custom color selection panel.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        public void NumericValueChanged(object sender, EventArgs e)
        {
            // Spinner changes are ignored unless the combo is in Custom mode. Color.FromArgb with
            // three values always gives an alpha of 255.
            if ((PageStyleColor)comboBoxColor.SelectedItem == PageStyleColor.Custom)
            {
                Color c = Color.FromArgb((int)numericRed.Value, (int)numericGreen.Value, (int)numericBlue.Value);
                if (rbBackground.Checked)
                    gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor
                        = SelectedStyle.Background = c;
                else lbText.ForeColor = SelectedStyle.Foreground = c;
            }
        }

        /// <summary>
        /// Event handler for when color category changes (i.e., None, Basic Colors, Custom Colors).
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnColorSelectedIndexChanged(object sender, EventArgs e)
        {
            // There is no default branch, so any other enum value leaves the controls and the
            // style as they are.
            switch ((PageStyleColor)comboBoxColor.SelectedItem)
            {
                case PageStyleColor.None:
                    ColorNoneSelected();
                    break;
                case PageStyleColor.Basic:
                    ColorBasicSelected();
                    break;
                case PageStyleColor.Custom:
                    ColorCustomSelected();
                    break;
            }
        }

        /// <summary>
        /// Utility method for updating the UI when no color the None option is selected.
        /// </summary>
        private void ColorNoneSelected()
        {
            // Color.Empty marks "no colour" for that channel, and UpdateStyle and the preview
            // treat it that way.
            Color col = Color.Empty;
            listBoxColors.Visible = true;
            // Changing the index fires the list handler, which stores that list colour. The Empty
            // assignment below must stay after this step to overwrite it.
            listBoxColors.SelectedIndex = 0;
            listBoxColors.Enabled = false;
            lblRed.Visible = lblBlue.Visible = lblGreen.Visible = false;
            numericRed.Visible = numericBlue.Visible = numericGreen.Visible = false;
            if (rbBackground.Checked)
            {
                // The preview shows White for an empty background, as UpdateStyle does.
                gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor = Color.White;
                SelectedStyle.Background = col;
            }
            else
            {
                // The preview shows Black for an empty foreground, as UpdateStyle does.
                lbText.ForeColor = Color.Black;
                SelectedStyle.Foreground = col;
            }
        }

        /// <summary>
        /// Utility method for updating the UI when no color the Basic option is selected.
        /// </summary>
        private void ColorBasicSelected()
        {
            // Each switch to Basic starts from the first sorted entry, so any earlier Basic choice
            // is dropped.
            listBoxColors.SelectedIndex = 0;
            Color col = Color.FromKnownColor((KnownColor)listBoxColors.SelectedItem);
            listBoxColors.Visible = listBoxColors.Enabled = true;
            lblRed.Visible = lblBlue.Visible = lblGreen.Visible = false;
            numericRed.Visible = numericBlue.Visible = numericGreen.Visible = false;
            if (rbBackground.Checked)
            {
                gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor = SelectedStyle.Background = col;
            }
            else lbText.ForeColor = SelectedStyle.Foreground = col;
        }

        /// <summary>
        /// Utility method for updating the UI when no color the Custom option is selected.
        /// </summary>
        private void ColorCustomSelected()
        {
            // Custom starts from the RGB values of the colour selected in the list, so the
            // spinners open on a usable value and not on zero.
            Color col = Color.FromKnownColor((KnownColor)listBoxColors.SelectedItem);
            listBoxColors.Visible = listBoxColors.Enabled = false;
            lblRed.Visible = lblBlue.Visible = lblGreen.Visible = true;
            numericRed.Visible = numericBlue.Visible = numericGreen.Visible = true;
            // The combo is already Custom when this runs, so each spinner assignment fires
            // NumericValueChanged with a partial mix. The final assignment below stores col
            // itself.
            numericRed.Value = col.R;
            numericBlue.Value = col.B;
            numericGreen.Value = col.G;
            if (rbBackground.Checked)
                gpColorDisplay.GradientStartColor = gpColorDisplay.GradientEndColor = SelectedStyle.Background = col;
            else lbText.ForeColor = SelectedStyle.Foreground = col;
        }

        /// <summary>
        /// Event handler for lazy set of the background option.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnBackgroundCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both radio buttons during a switch. Testing Checked makes
            // UpdateStyle run once, for the button that became checked.
            if (rbBackground.Checked) UpdateStyle();
        }

        /// <summary>
        /// Event handler for lazy set of the foreground option.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnForegroundCheckedChanged(object sender, EventArgs e)
        {
            // Same guard as OnBackgroundCheckedChanged, so only the button that became checked
            // refreshes the panel.
            if (rbForeground.Checked) UpdateStyle();
        }

        /// <summary>
        /// Event handler for OK button has been pressed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // DialogResult must be set before Close, because SelectorFormClosing reads it to
            // decide whether to save.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Event handler for Cancel button has been pressed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // The dialog's edits are dropped, and with DialogResult Cancel, SelectorFormClosing
            // writes nothing.
            SelectedStyle = new PageMarkingStyle();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion
    }
}
