namespace VALTETIA.OutlookAddinCommon
{
    partial class AccessNumberForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tlpPasscodes;
        private System.Windows.Forms.Label labelNumber;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.TextBox tbNumber;
        private UserControls.ExTableLayoutPanel exTableLayoutPanel1;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ErrorProvider confBridgeError;
        private System.Windows.Forms.ToolTip bridgeToolTip;
        private Common.AccessNumber accessNumber;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessNumberForm));
            this.tlpPasscodes = new System.Windows.Forms.TableLayoutPanel();
            this.labelNumber = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.tbNumber = new System.Windows.Forms.TextBox();
            this.exTableLayoutPanel1 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.confBridgeError = new System.Windows.Forms.ErrorProvider(this.components);
            this.bridgeToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpPasscodes.SuspendLayout();
            this.exTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confBridgeError)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpPasscodes
            // 
            this.tlpPasscodes.ColumnCount = 2;
            this.tlpPasscodes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpPasscodes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 348F));
            this.tlpPasscodes.Controls.Add(this.labelNumber, 0, 1);
            this.tlpPasscodes.Controls.Add(this.labelDescription, 0, 0);
            this.tlpPasscodes.Controls.Add(this.tbDescription, 1, 0);
            this.tlpPasscodes.Controls.Add(this.tbNumber, 1, 1);
            this.tlpPasscodes.Location = new System.Drawing.Point(9, 13);
            this.tlpPasscodes.Name = "tlpPasscodes";
            this.tlpPasscodes.RowCount = 2;
            this.tlpPasscodes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpPasscodes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpPasscodes.Size = new System.Drawing.Size(317, 48);
            this.tlpPasscodes.TabIndex = 1;
            // 
            // labelNumber
            // 
            this.labelNumber.AutoSize = true;
            this.labelNumber.Location = new System.Drawing.Point(3, 27);
            this.labelNumber.Margin = new System.Windows.Forms.Padding(3);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Size = new System.Drawing.Size(112, 13);
            this.labelNumber.TabIndex = 3;
            this.labelNumber.Text = "xxxxxxNumberrXXXXX";
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(3, 3);
            this.labelDescription.Margin = new System.Windows.Forms.Padding(3);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(97, 13);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "xxxxxxDescXXXXX";
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(121, 3);
            this.tbDescription.MaximumSize = new System.Drawing.Size(180, 4);
            this.tbDescription.MaxLength = 255;
            this.tbDescription.MinimumSize = new System.Drawing.Size(4, 20);
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(177, 20);
            this.tbDescription.TabIndex = 1;
            // 
            // tbNumber
            // 
            this.tbNumber.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbNumber.Location = new System.Drawing.Point(121, 27);
            this.tbNumber.MaximumSize = new System.Drawing.Size(180, 4);
            this.tbNumber.MaxLength = 21;
            this.tbNumber.MinimumSize = new System.Drawing.Size(4, 20);
            this.tbNumber.Name = "tbNumber";
            this.tbNumber.Size = new System.Drawing.Size(177, 20);
            this.tbNumber.TabIndex = 2;
            // 
            // exTableLayoutPanel1
            // 
            this.exTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exTableLayoutPanel1.AutoSize = true;
            this.exTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.exTableLayoutPanel1.ColumnCount = 2;
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.Controls.Add(this.btOk, 0, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btCancel, 1, 0);
            this.exTableLayoutPanel1.Location = new System.Drawing.Point(134, 74);
            this.exTableLayoutPanel1.MaximumSize = new System.Drawing.Size(275, 0);
            this.exTableLayoutPanel1.Name = "exTableLayoutPanel1";
            this.exTableLayoutPanel1.RowCount = 1;
            this.exTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.exTableLayoutPanel1.Size = new System.Drawing.Size(195, 29);
            this.exTableLayoutPanel1.TabIndex = 8;
            // 
            // btOk
            // 
            this.btOk.AutoSize = true;
            this.btOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btOk.Location = new System.Drawing.Point(3, 3);
            this.btOk.MaximumSize = new System.Drawing.Size(130, 0);
            this.btOk.MinimumSize = new System.Drawing.Size(75, 0);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(87, 23);
            this.btOk.TabIndex = 0;
            this.btOk.Text = "xxxxx Ok xxxxx";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // btCancel
            // 
            this.btCancel.AutoSize = true;
            this.btCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btCancel.Location = new System.Drawing.Point(96, 3);
            this.btCancel.MaximumSize = new System.Drawing.Size(130, 0);
            this.btCancel.MinimumSize = new System.Drawing.Size(75, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(96, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "xxxx Cancel xxxx";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // confBridgeError
            // 
            this.confBridgeError.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.confBridgeError.ContainerControl = this;
            // 
            // AccessNumberForm
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(334, 109);
            this.Controls.Add(this.exTableLayoutPanel1);
            this.Controls.Add(this.tlpPasscodes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessNumberForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "XXX Conf Bridge XXX";
            this.tlpPasscodes.ResumeLayout(false);
            this.tlpPasscodes.PerformLayout();
            this.exTableLayoutPanel1.ResumeLayout(false);
            this.exTableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confBridgeError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
