namespace VALTETIA.OutlookAddinCommon
{
    partial class ConferenceDetailsConfigWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConferenceDetailsConfigWizard));
            this.confDataErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.calendarDataScanner = new System.ComponentModel.BackgroundWorker();
            this.wizardToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.exTableLayoutPanel1 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btPrevious = new System.Windows.Forms.Button();
            this.btFinish = new System.Windows.Forms.Button();
            this.wizardSteps = new VALTETIA.UserControls.WizardPages();
            this.stepWelcome = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.titleWelcome = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.descriptionWelcome = new System.Windows.Forms.Label();
            this.stepScanForData = new System.Windows.Forms.TabPage();
            this.labelScanOrNext = new System.Windows.Forms.Label();
            this.btScan = new System.Windows.Forms.Button();
            this.pbLoading = new System.Windows.Forms.PictureBox();
            this.labelScanStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.descriptionScanForData = new System.Windows.Forms.Label();
            this.titleScanForData = new System.Windows.Forms.Label();
            this.stepAudioBridgeDetails = new System.Windows.Forms.TabPage();
            this.gpBridges = new System.Windows.Forms.GroupBox();
            this.tplBridgeActions = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btBridgeAdd = new System.Windows.Forms.Button();
            this.btBridgeModify = new System.Windows.Forms.Button();
            this.btBridgeDelete = new System.Windows.Forms.Button();
            this.lvBridgeDetails = new System.Windows.Forms.ListView();
            this.headerBridgeDescription = new System.Windows.Forms.ColumnHeader();
            this.headerBridgePasscode = new System.Windows.Forms.ColumnHeader();
            this.headerBridgeAccessNumbers = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.descriptionBridgeDetails = new System.Windows.Forms.Label();
            this.titleBridgeDetails = new System.Windows.Forms.Label();
            this.stepSummary = new System.Windows.Forms.TabPage();
            this.labelRunWizardNote = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.descriptionSummary = new System.Windows.Forms.Label();
            this.titleSummary = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.confDataErrorProvider)).BeginInit();
            this.exTableLayoutPanel1.SuspendLayout();
            this.wizardSteps.SuspendLayout();
            this.stepWelcome.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.stepScanForData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            this.panel1.SuspendLayout();
            this.stepAudioBridgeDetails.SuspendLayout();
            this.gpBridges.SuspendLayout();
            this.tplBridgeActions.SuspendLayout();
            this.panel2.SuspendLayout();
            this.stepSummary.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // confDataErrorProvider
            // 
            this.confDataErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.confDataErrorProvider.ContainerControl = this;
            // 
            // calendarDataScanner
            // 
            this.calendarDataScanner.WorkerReportsProgress = true;
            // 
            // btNext
            // 
            this.btNext.AutoSize = true;
            this.btNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btNext.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btNext.Location = new System.Drawing.Point(139, 3);
            this.btNext.MaximumSize = new System.Drawing.Size(130, 0);
            this.btNext.MinimumSize = new System.Drawing.Size(75, 0);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(103, 24);
            this.btNext.TabIndex = 0;
            this.btNext.Text = "xxxxx Next XXXX";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.OnNextClick);
            // 
            // btCancel
            // 
            this.btCancel.AutoSize = true;
            this.btCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btCancel.Location = new System.Drawing.Point(363, 3);
            this.btCancel.MaximumSize = new System.Drawing.Size(130, 0);
            this.btCancel.MinimumSize = new System.Drawing.Size(75, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(108, 24);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "xxxx Cancel XXXX";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // exTableLayoutPanel1
            // 
            this.exTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exTableLayoutPanel1.AutoSize = true;
            this.exTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.exTableLayoutPanel1.ColumnCount = 4;
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.Controls.Add(this.btPrevious, 0, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btNext, 1, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btFinish, 2, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btCancel, 3, 0);
            this.exTableLayoutPanel1.Location = new System.Drawing.Point(61, 334);
            this.exTableLayoutPanel1.MaximumSize = new System.Drawing.Size(540, 0);
            this.exTableLayoutPanel1.Name = "exTableLayoutPanel1";
            this.exTableLayoutPanel1.RowCount = 1;
            this.exTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.exTableLayoutPanel1.Size = new System.Drawing.Size(474, 30);
            this.exTableLayoutPanel1.TabIndex = 10;
            // 
            // btPrevious
            // 
            this.btPrevious.AutoSize = true;
            this.btPrevious.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btPrevious.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btPrevious.Location = new System.Drawing.Point(3, 3);
            this.btPrevious.MaximumSize = new System.Drawing.Size(130, 0);
            this.btPrevious.MinimumSize = new System.Drawing.Size(75, 0);
            this.btPrevious.Name = "btPrevious";
            this.btPrevious.Size = new System.Drawing.Size(130, 24);
            this.btPrevious.TabIndex = 3;
            this.btPrevious.Text = "xxxxx Previous XXXXX";
            this.btPrevious.UseVisualStyleBackColor = true;
            this.btPrevious.Click += new System.EventHandler(this.OnPreviousClick);
            // 
            // btFinish
            // 
            this.btFinish.AutoSize = true;
            this.btFinish.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btFinish.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btFinish.Location = new System.Drawing.Point(248, 3);
            this.btFinish.MaximumSize = new System.Drawing.Size(130, 0);
            this.btFinish.MinimumSize = new System.Drawing.Size(75, 0);
            this.btFinish.Name = "btFinish";
            this.btFinish.Size = new System.Drawing.Size(109, 24);
            this.btFinish.TabIndex = 0;
            this.btFinish.Text = "xxxxx Finish XXXX";
            this.btFinish.UseVisualStyleBackColor = true;
            this.btFinish.Click += new System.EventHandler(this.OnFinishClick);
            // 
            // wizardSteps
            // 
            this.wizardSteps.Controls.Add(this.stepWelcome);
            this.wizardSteps.Controls.Add(this.stepScanForData);
            this.wizardSteps.Controls.Add(this.stepAudioBridgeDetails);
            this.wizardSteps.Controls.Add(this.stepSummary);
            this.wizardSteps.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardSteps.Location = new System.Drawing.Point(0, 0);
            this.wizardSteps.Name = "wizardSteps";
            this.wizardSteps.Padding = new System.Drawing.Point(0, 0);
            this.wizardSteps.SelectedIndex = 0;
            this.wizardSteps.Size = new System.Drawing.Size(539, 326);
            this.wizardSteps.TabIndex = 0;
            // 
            // stepWelcome
            // 
            this.stepWelcome.BackColor = System.Drawing.Color.White;
            this.stepWelcome.Controls.Add(this.panel5);
            this.stepWelcome.Controls.Add(this.descriptionWelcome);
            this.stepWelcome.Location = new System.Drawing.Point(4, 22);
            this.stepWelcome.Name = "stepWelcome";
            this.stepWelcome.Padding = new System.Windows.Forms.Padding(3);
            this.stepWelcome.Size = new System.Drawing.Size(531, 300);
            this.stepWelcome.TabIndex = 0;
            this.stepWelcome.Text = "Welcome";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            this.panel5.Controls.Add(this.pictureBox6);
            this.panel5.Controls.Add(this.titleWelcome);
            this.panel5.Controls.Add(this.pictureBox5);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(3, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(525, 72);
            this.panel5.TabIndex = 4;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.galdevia;
            this.pictureBox6.Location = new System.Drawing.Point(12, 35);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(72, 21);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox6.TabIndex = 2;
            this.pictureBox6.TabStop = false;
            // 
            // titleWelcome
            // 
            this.titleWelcome.AutoSize = true;
            this.titleWelcome.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleWelcome.Location = new System.Drawing.Point(6, 4);
            this.titleWelcome.Margin = new System.Windows.Forms.Padding(0);
            this.titleWelcome.Name = "titleWelcome";
            this.titleWelcome.Size = new System.Drawing.Size(498, 19);
            this.titleWelcome.TabIndex = 1;
            this.titleWelcome.Text = "Завершение работы мастера Galdevia Conference Bridge Wizard";
            // 
            // pictureBox5
            // 
            this.pictureBox5.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox5.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.conference;
            this.pictureBox5.Location = new System.Drawing.Point(477, 0);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(48, 72);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 0;
            this.pictureBox5.TabStop = false;
            // 
            // descriptionWelcome
            // 
            this.descriptionWelcome.AutoSize = true;
            this.descriptionWelcome.BackColor = System.Drawing.Color.Transparent;
            this.descriptionWelcome.Location = new System.Drawing.Point(44, 78);
            this.descriptionWelcome.MaximumSize = new System.Drawing.Size(460, 200);
            this.descriptionWelcome.Name = "descriptionWelcome";
            this.descriptionWelcome.Size = new System.Drawing.Size(458, 143);
            this.descriptionWelcome.TabIndex = 3;
            this.descriptionWelcome.Text = resources.GetString("descriptionWelcome.Text");
            // 
            // stepScanForData
            // 
            this.stepScanForData.BackColor = System.Drawing.SystemColors.Control;
            this.stepScanForData.Controls.Add(this.labelScanOrNext);
            this.stepScanForData.Controls.Add(this.btScan);
            this.stepScanForData.Controls.Add(this.pbLoading);
            this.stepScanForData.Controls.Add(this.labelScanStatus);
            this.stepScanForData.Controls.Add(this.panel1);
            this.stepScanForData.Location = new System.Drawing.Point(4, 22);
            this.stepScanForData.Name = "stepScanForData";
            this.stepScanForData.Padding = new System.Windows.Forms.Padding(3);
            this.stepScanForData.Size = new System.Drawing.Size(531, 300);
            this.stepScanForData.TabIndex = 1;
            this.stepScanForData.Text = "Scan for data";
            // 
            // labelScanOrNext
            // 
            this.labelScanOrNext.AutoSize = true;
            this.labelScanOrNext.Location = new System.Drawing.Point(74, 109);
            this.labelScanOrNext.MaximumSize = new System.Drawing.Size(400, 0);
            this.labelScanOrNext.Name = "labelScanOrNext";
            this.labelScanOrNext.Size = new System.Drawing.Size(398, 65);
            this.labelScanOrNext.TabIndex = 6;
            this.labelScanOrNext.Text = resources.GetString("labelScanOrNext.Text");
            // 
            // btScan
            // 
            this.btScan.AutoSize = true;
            this.btScan.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btScan.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btScan.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btScan.Location = new System.Drawing.Point(217, 197);
            this.btScan.MaximumSize = new System.Drawing.Size(200, 0);
            this.btScan.MinimumSize = new System.Drawing.Size(75, 0);
            this.btScan.Name = "btScan";
            this.btScan.Size = new System.Drawing.Size(100, 0);
            this.btScan.TabIndex = 5;
            this.btScan.Text = "xxxx Scan XXXX";
            this.btScan.UseVisualStyleBackColor = true;
            this.btScan.Click += new System.EventHandler(this.OnScanForDataClick);
            // 
            // pbLoading
            // 
            this.pbLoading.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.loading;
            this.pbLoading.Location = new System.Drawing.Point(249, 188);
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.Size = new System.Drawing.Size(32, 32);
            this.pbLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbLoading.TabIndex = 4;
            this.pbLoading.TabStop = false;
            // 
            // labelScanStatus
            // 
            this.labelScanStatus.AutoSize = true;
            this.labelScanStatus.Location = new System.Drawing.Point(239, 148);
            this.labelScanStatus.MaximumSize = new System.Drawing.Size(400, 0);
            this.labelScanStatus.Name = "labelScanStatus";
            this.labelScanStatus.Size = new System.Drawing.Size(52, 13);
            this.labelScanStatus.TabIndex = 3;
            this.labelScanStatus.Text = "Scanning";
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.descriptionScanForData);
            this.panel1.Controls.Add(this.titleScanForData);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(525, 70);
            this.panel1.TabIndex = 1;
            // 
            // descriptionScanForData
            // 
            this.descriptionScanForData.AutoSize = true;
            this.descriptionScanForData.Location = new System.Drawing.Point(20, 28);
            this.descriptionScanForData.MaximumSize = new System.Drawing.Size(500, 100);
            this.descriptionScanForData.Name = "descriptionScanForData";
            this.descriptionScanForData.Size = new System.Drawing.Size(497, 39);
            this.descriptionScanForData.TabIndex = 2;
            this.descriptionScanForData.Text = resources.GetString("descriptionScanForData.Text");
            // 
            // titleScanForData
            // 
            this.titleScanForData.AutoSize = true;
            this.titleScanForData.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleScanForData.Location = new System.Drawing.Point(6, 4);
            this.titleScanForData.Name = "titleScanForData";
            this.titleScanForData.Size = new System.Drawing.Size(54, 19);
            this.titleScanForData.TabIndex = 1;
            this.titleScanForData.Text = "label2";
            // 
            // stepAudioBridgeDetails
            // 
            this.stepAudioBridgeDetails.BackColor = System.Drawing.SystemColors.Control;
            this.stepAudioBridgeDetails.Controls.Add(this.gpBridges);
            this.stepAudioBridgeDetails.Controls.Add(this.panel2);
            this.stepAudioBridgeDetails.Location = new System.Drawing.Point(4, 22);
            this.stepAudioBridgeDetails.Name = "stepAudioBridgeDetails";
            this.stepAudioBridgeDetails.Padding = new System.Windows.Forms.Padding(3);
            this.stepAudioBridgeDetails.Size = new System.Drawing.Size(531, 300);
            this.stepAudioBridgeDetails.TabIndex = 2;
            this.stepAudioBridgeDetails.Text = "Audio Bridge Details";
            // 
            // gpBridges
            // 
            this.gpBridges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gpBridges.Controls.Add(this.tplBridgeActions);
            this.gpBridges.Controls.Add(this.lvBridgeDetails);
            this.gpBridges.Location = new System.Drawing.Point(5, 72);
            this.gpBridges.Name = "gpBridges";
            this.gpBridges.Size = new System.Drawing.Size(520, 156);
            this.gpBridges.TabIndex = 11;
            this.gpBridges.TabStop = false;
            this.gpBridges.Text = "Conference Bridge Phone Number(s)";
            // 
            // tplBridgeActions
            // 
            this.tplBridgeActions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tplBridgeActions.AutoSize = true;
            this.tplBridgeActions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tplBridgeActions.BackColor = System.Drawing.Color.Transparent;
            this.tplBridgeActions.ColumnCount = 3;
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.Controls.Add(this.btBridgeAdd, 0, 0);
            this.tplBridgeActions.Controls.Add(this.btBridgeModify, 1, 0);
            this.tplBridgeActions.Controls.Add(this.btBridgeDelete, 2, 0);
            this.tplBridgeActions.Location = new System.Drawing.Point(196, 121);
            this.tplBridgeActions.MaximumSize = new System.Drawing.Size(500, 0);
            this.tplBridgeActions.Name = "tplBridgeActions";
            this.tplBridgeActions.RowCount = 1;
            this.tplBridgeActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tplBridgeActions.Size = new System.Drawing.Size(318, 30);
            this.tplBridgeActions.TabIndex = 8;
            // 
            // btBridgeAdd
            // 
            this.btBridgeAdd.AutoSize = true;
            this.btBridgeAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeAdd.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeAdd.Location = new System.Drawing.Point(3, 3);
            this.btBridgeAdd.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeAdd.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeAdd.Name = "btBridgeAdd";
            this.btBridgeAdd.Size = new System.Drawing.Size(102, 24);
            this.btBridgeAdd.TabIndex = 0;
            this.btBridgeAdd.Text = "xxxxx Add xxxxx";
            this.btBridgeAdd.UseVisualStyleBackColor = true;
            this.btBridgeAdd.Click += new System.EventHandler(this.OnBridgeNumberAddClick);
            // 
            // btBridgeModify
            // 
            this.btBridgeModify.AutoSize = true;
            this.btBridgeModify.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeModify.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeModify.Location = new System.Drawing.Point(111, 3);
            this.btBridgeModify.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeModify.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeModify.Name = "btBridgeModify";
            this.btBridgeModify.Size = new System.Drawing.Size(100, 24);
            this.btBridgeModify.TabIndex = 1;
            this.btBridgeModify.Text = "xxxxModify xxxx";
            this.btBridgeModify.UseVisualStyleBackColor = true;
            this.btBridgeModify.Click += new System.EventHandler(this.OnBridgeModifyClick);
            // 
            // btBridgeDelete
            // 
            this.btBridgeDelete.AutoSize = true;
            this.btBridgeDelete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeDelete.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeDelete.Location = new System.Drawing.Point(217, 3);
            this.btBridgeDelete.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeDelete.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeDelete.Name = "btBridgeDelete";
            this.btBridgeDelete.Size = new System.Drawing.Size(98, 24);
            this.btBridgeDelete.TabIndex = 2;
            this.btBridgeDelete.Text = "xxxxDelete xxxx";
            this.btBridgeDelete.UseVisualStyleBackColor = true;
            this.btBridgeDelete.Click += new System.EventHandler(this.OnBridgeDeleteClick);
            // 
            // lvBridgeDetails
            // 
            this.lvBridgeDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvBridgeDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.headerBridgeDescription,
            this.headerBridgePasscode,
            this.headerBridgeAccessNumbers});
            this.lvBridgeDetails.FullRowSelect = true;
            this.lvBridgeDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvBridgeDetails.Location = new System.Drawing.Point(9, 19);
            this.lvBridgeDetails.MultiSelect = false;
            this.lvBridgeDetails.Name = "lvBridgeDetails";
            this.lvBridgeDetails.Size = new System.Drawing.Size(503, 98);
            this.lvBridgeDetails.TabIndex = 0;
            this.lvBridgeDetails.UseCompatibleStateImageBehavior = false;
            this.lvBridgeDetails.View = System.Windows.Forms.View.Details;
            // 
            // headerBridgeDescription
            // 
            this.headerBridgeDescription.Text = "xxx Description xxx";
            this.headerBridgeDescription.Width = 186;
            // 
            // headerBridgePasscode
            // 
            this.headerBridgePasscode.Text = "xxx Number xxx";
            this.headerBridgePasscode.Width = 273;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.descriptionBridgeDetails);
            this.panel2.Controls.Add(this.titleBridgeDetails);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(525, 70);
            this.panel2.TabIndex = 2;
            // 
            // descriptionBridgeDetails
            // 
            this.descriptionBridgeDetails.AutoSize = true;
            this.descriptionBridgeDetails.Location = new System.Drawing.Point(20, 28);
            this.descriptionBridgeDetails.MaximumSize = new System.Drawing.Size(500, 100);
            this.descriptionBridgeDetails.Name = "descriptionBridgeDetails";
            this.descriptionBridgeDetails.Size = new System.Drawing.Size(477, 26);
            this.descriptionBridgeDetails.TabIndex = 2;
            this.descriptionBridgeDetails.Text = "Enter your audio bridge details to include when sending meeting requests. The moderator passcode allows you to host conferences with a single click. It is never shared with others.";
            // 
            // titleBridgeDetails
            // 
            this.titleBridgeDetails.AutoSize = true;
            this.titleBridgeDetails.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleBridgeDetails.Location = new System.Drawing.Point(6, 4);
            this.titleBridgeDetails.Name = "titleBridgeDetails";
            this.titleBridgeDetails.Size = new System.Drawing.Size(54, 19);
            this.titleBridgeDetails.TabIndex = 1;
            this.titleBridgeDetails.Text = "label2";
            // 
            // stepSummary
            // 
            this.stepSummary.BackColor = System.Drawing.SystemColors.Control;
            this.stepSummary.Controls.Add(this.labelRunWizardNote);
            this.stepSummary.Controls.Add(this.panel4);
            this.stepSummary.Location = new System.Drawing.Point(4, 22);
            this.stepSummary.Name = "stepSummary";
            this.stepSummary.Padding = new System.Windows.Forms.Padding(3);
            this.stepSummary.Size = new System.Drawing.Size(531, 300);
            this.stepSummary.TabIndex = 4;
            this.stepSummary.Text = "Summary";
            // 
            // labelRunWizardNote
            // 
            this.labelRunWizardNote.AutoSize = true;
            this.labelRunWizardNote.Location = new System.Drawing.Point(23, 165);
            this.labelRunWizardNote.MaximumSize = new System.Drawing.Size(500, 40);
            this.labelRunWizardNote.Name = "labelRunWizardNote";
            this.labelRunWizardNote.Size = new System.Drawing.Size(496, 26);
            this.labelRunWizardNote.TabIndex = 7;
            this.labelRunWizardNote.Text = "XXXXXXXXXXXXXXXXXXxxxxxxxxxxxxx Description Line 1 xxxxxxxxxxxxxxxxxxxxXXXXXXXXXXXXXXXXXX xxxxxxxxxxxxx Description Line 1 x x x x x x x x x x x x x ";
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.Controls.Add(this.descriptionSummary);
            this.panel4.Controls.Add(this.titleSummary);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(3, 3);
            this.panel4.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(525, 70);
            this.panel4.TabIndex = 2;
            // 
            // descriptionSummary
            // 
            this.descriptionSummary.AutoSize = true;
            this.descriptionSummary.Location = new System.Drawing.Point(20, 28);
            this.descriptionSummary.MaximumSize = new System.Drawing.Size(500, 40);
            this.descriptionSummary.Name = "descriptionSummary";
            this.descriptionSummary.Size = new System.Drawing.Size(499, 40);
            this.descriptionSummary.TabIndex = 2;
            this.descriptionSummary.Text = resources.GetString("descriptionSummary.Text");
            // 
            // titleSummary
            // 
            this.titleSummary.AutoSize = true;
            this.titleSummary.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleSummary.Location = new System.Drawing.Point(6, 4);
            this.titleSummary.Name = "titleSummary";
            this.titleSummary.Size = new System.Drawing.Size(54, 19);
            this.titleSummary.TabIndex = 1;
            this.titleSummary.Text = "label2";
            // 
            // ConferenceDetailsConfigWizard
            // 
            this.AcceptButton = this.btNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(539, 372);
            this.Controls.Add(this.exTableLayoutPanel1);
            this.Controls.Add(this.wizardSteps);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConferenceDetailsConfigWizard";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConferenceConfigWizard";
            ((System.ComponentModel.ISupportInitialize)(this.confDataErrorProvider)).EndInit();
            this.exTableLayoutPanel1.ResumeLayout(false);
            this.exTableLayoutPanel1.PerformLayout();
            this.wizardSteps.ResumeLayout(false);
            this.stepWelcome.ResumeLayout(false);
            this.stepWelcome.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.stepScanForData.ResumeLayout(false);
            this.stepScanForData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.stepAudioBridgeDetails.ResumeLayout(false);
            this.stepAudioBridgeDetails.PerformLayout();
            this.gpBridges.ResumeLayout(false);
            this.gpBridges.PerformLayout();
            this.tplBridgeActions.ResumeLayout(false);
            this.tplBridgeActions.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.stepSummary.ResumeLayout(false);
            this.stepSummary.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private VALTETIA.UserControls.ExTableLayoutPanel exTableLayoutPanel1;
        private System.Windows.Forms.Button btPrevious;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btFinish;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ErrorProvider confDataErrorProvider;
        private System.ComponentModel.BackgroundWorker calendarDataScanner;
        private System.Windows.Forms.ToolTip wizardToolTip;
        private VALTETIA.UserControls.WizardPages wizardSteps;
        private System.Windows.Forms.TabPage stepWelcome;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Label titleWelcome;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Label descriptionWelcome;
        private System.Windows.Forms.TabPage stepScanForData;
        private System.Windows.Forms.Label labelScanOrNext;
        private System.Windows.Forms.Button btScan;
        private System.Windows.Forms.PictureBox pbLoading;
        private System.Windows.Forms.Label labelScanStatus;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label descriptionScanForData;
        private System.Windows.Forms.Label titleScanForData;
        private System.Windows.Forms.TabPage stepAudioBridgeDetails;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label descriptionBridgeDetails;
        private System.Windows.Forms.Label titleBridgeDetails;
        private System.Windows.Forms.TabPage stepSummary;
        private System.Windows.Forms.Label labelRunWizardNote;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label descriptionSummary;
        private System.Windows.Forms.Label titleSummary;
        private System.Windows.Forms.GroupBox gpBridges;
        private VALTETIA.UserControls.ExTableLayoutPanel tplBridgeActions;
        private System.Windows.Forms.Button btBridgeAdd;
        private System.Windows.Forms.Button btBridgeModify;
        private System.Windows.Forms.Button btBridgeDelete;
        private System.Windows.Forms.ListView lvBridgeDetails;
        private System.Windows.Forms.ColumnHeader headerBridgeDescription;
        private System.Windows.Forms.ColumnHeader headerBridgePasscode;
        private System.Windows.Forms.ColumnHeader headerBridgeAccessNumbers;
    }
}
