/*
 * Shows a modal dialog listing which of the named processes are still running and waits until they
 * exit or the user gives up. ProcessesRunning is the entry point: it scans once and builds the
 * form only if matches exist. The form's timer then rescans on every tick, marshalled onto the UI
 * thread, rewriting the text box and closing with OK once the scan comes back empty. Retry and
 * Cancel stop the timer and close with their own results, and ProcessesRunning loops on Retry,
 * scanning again. The constructor is private, so ProcessesRunning is the only way to create and
 * show the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using VALTETIA.Languages;

namespace VALTETIA.UserControls
{
    public class RunningProcessForm : Form
    {
        /// <summary>
        /// Milliseconds: 2000 means a recheck every two seconds.
        /// </summary>
        private const double PROCESS_INTERVAL = 2000;
        private IContainer components;
        private GradiantPanel gpProcessInfo;
        private TextBox tbProcesses;
        private Label labelShutdown;
        private GradiantPanel gpButtons;
        private Button btCancel;
        private Button btRetry;
        private ExTableLayoutPanel tableLayoutPanel1;
        private List<string> mProcessNames;
        /// <summary>
        /// Elapsed fires on a thread-pool thread, not on the UI thread.
        /// </summary>
        private System.Timers.Timer mProcessCheckTimer;
        
        private RunningProcessForm(List<string> processNames)
        {
            // This runs before InitializeComponent and before the localized resource strings below
            // are read into the button, title and label texts.
            VALTETIA.Languages.LangUtils.SetupLanguagePack();
            this.InitializeComponent();
            this.TopMost = true;

            this.mProcessNames = processNames;
            this.mProcessCheckTimer = new System.Timers.Timer();
            this.mProcessCheckTimer.Interval = PROCESS_INTERVAL;
            this.mProcessCheckTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ProcessCheckTimerElapsed);
            // Closing by the window's close box ends the checks as Retry and Cancel do.
            this.FormClosed += (sender, e) => this.mProcessCheckTimer.Stop();
            this.mProcessCheckTimer.Start();

            this.btRetry.Text = global::VALTETIA.Languages.Properties.Resources.btnRetry;
            this.btCancel.Text = global::VALTETIA.Languages.Properties.Resources.btnCancel;
            this.Text = global::VALTETIA.Languages.Properties.Resources.titleRunningProcess;
            this.labelShutdown.Text = global::VALTETIA.Languages.Properties.Resources.runningProcessShutdown;

            // The text box is filled once right away, so the list appears without waiting for the
            // first two-second tick.
            this.UpdateProcessView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RunningProcessForm));
            this.gpButtons = new GradiantPanel();
            this.tableLayoutPanel1 = new ExTableLayoutPanel();
            this.btRetry = new Button();
            this.btCancel = new Button();
            this.gpProcessInfo = new GradiantPanel();
            this.labelShutdown = new Label();
            this.tbProcesses = new TextBox();
            this.gpButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.gpProcessInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpButtons
            // 
            this.gpButtons.BorderColor = Color.Gray;
            this.gpButtons.Controls.Add(this.tableLayoutPanel1);
            this.gpButtons.GradientEndColor = Color.DimGray;
            this.gpButtons.GradientStartColor = Color.LightGray;
            this.gpButtons.Image = null;
            this.gpButtons.Image2 = null;
            this.gpButtons.Image2Location = new Point(8, 4);
            this.gpButtons.ImageLocation = new Point(4, 4);
            this.gpButtons.Location = new Point(8, 226);
            this.gpButtons.Name = "gpButtons";
            this.gpButtons.Size = new Size(371, 42);
            this.gpButtons.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.btRetry, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btCancel, 1, 0);
            this.tableLayoutPanel1.Location = new Point(200, 2);
            this.tableLayoutPanel1.MaximumSize = new Size(275, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(162, 32);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // btRetry
            // 
            this.btRetry.AutoSize = true;
            this.btRetry.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btRetry.Font = new Font("Microsoft Sans Serif", 9.25F);
            this.btRetry.Location = new Point(3, 3);
            this.btRetry.MaximumSize = new Size(130, 0);
            this.btRetry.MinimumSize = new Size(75, 0);
            this.btRetry.Name = "btRetry";
            this.btRetry.Size = new Size(75, 26);
            this.btRetry.TabIndex = 0;
            this.btRetry.Text = "Retry";
            this.btRetry.UseVisualStyleBackColor = true;
            this.btRetry.Click += new EventHandler(this.btRetry_Click);
            // 
            // btCancel
            // 
            this.btCancel.AutoSize = true;
            this.btCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btCancel.Font = new Font("Microsoft Sans Serif", 9.25F);
            this.btCancel.Location = new Point(84, 3);
            this.btCancel.MaximumSize = new Size(130, 0);
            this.btCancel.MinimumSize = new Size(75, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 26);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cencel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // gpProcessInfo
            // 
            this.gpProcessInfo.BorderColor = Color.Gray;
            this.gpProcessInfo.Controls.Add(this.labelShutdown);
            this.gpProcessInfo.Controls.Add(this.tbProcesses);
            this.gpProcessInfo.GradientEndColor = Color.SteelBlue;
            this.gpProcessInfo.GradientStartColor = Color.White;
            this.gpProcessInfo.Image = global::VALTETIA.UserControls.Properties.Resources.process;
            this.gpProcessInfo.Image2 = null;
            this.gpProcessInfo.Image2Location = new Point(8, 4);
            this.gpProcessInfo.ImageLocation = new Point(4, 4);
            this.gpProcessInfo.Location = new Point(8, 12);
            this.gpProcessInfo.Name = "gpProcessInfo";
            this.gpProcessInfo.RoundCornerRadius = 15;
            this.gpProcessInfo.Size = new Size(371, 205);
            this.gpProcessInfo.TabIndex = 1;
            // 
            // labelShutdown
            // 
            this.labelShutdown.AutoSize = true;
            this.labelShutdown.BackColor = Color.Transparent;
            this.labelShutdown.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelShutdown.Location = new Point(41, 9);
            this.labelShutdown.MaximumSize = new Size(316, 26);
            this.labelShutdown.Name = "labelShutdown";
            this.labelShutdown.Size = new Size(316, 26);
            this.labelShutdown.TabIndex = 1;
            this.labelShutdown.Text = "XXXXXXXXXXXXXXXXXXXXShutdown the following to continue XXXXXXXXXXXXXXXXXXXXShutdown the following to continue ";
            // 
            // tbProcesses
            // 
            this.tbProcesses.BackColor = Color.White;
            this.tbProcesses.Location = new Point(9, 43);
            this.tbProcesses.Multiline = true;
            this.tbProcesses.Name = "tbProcesses";
            this.tbProcesses.ReadOnly = true;
            this.tbProcesses.ScrollBars = ScrollBars.Both;
            this.tbProcesses.Size = new Size(348, 142);
            this.tbProcesses.TabIndex = 0;
            // 
            // RunningProcessForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(386, 277);
            this.Controls.Add(this.gpButtons);
            this.Controls.Add(this.gpProcessInfo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunningProcessForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Process Information";
            this.TopMost = true;
            this.gpButtons.ResumeLayout(false);
            this.gpButtons.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.gpProcessInfo.ResumeLayout(false);
            this.gpProcessInfo.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The list is rebuilt from scratch on every check. An empty result stops the timer and
        /// closes with OK, which ends ShowDialog.
        /// </summary>
        private void UpdateProcessView()
        {
            // Clearing first means a process that exited since the last tick drops out of the
            // list.
            this.tbProcesses.Text = string.Empty;
            List<string> currentProcs = RunningProcessForm.GetRunningProcesses(this.mProcessNames);
            if (currentProcs != null && currentProcs.Count > 0)
            {
                foreach (string proc in currentProcs)
                {
                    // Each entry ends with its own newline, so two matches give "a.exe", newline,
                    // "b.exe", newline, including a trailing one.
                    this.tbProcesses.Text += proc + Environment.NewLine;
                }
            }
            else
            {
                // no need to continue check
                this.mProcessCheckTimer.Stop();
                // OK is the result that ProcessesRunning reads as nothing left running.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void ProcessCheckTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MethodInvoker updateMethod = new MethodInvoker(() =>
            {
                this.UpdateProcessView();
            });
            // Controls may only be touched on the thread that created them, so a call from a timer
            // thread is marshalled over.
            if (this.InvokeRequired)
            {
                // Invoke blocks the timer thread until the update has finished on the UI thread.
                this.Invoke(updateMethod);
            }
            else
            {
                updateMethod();
            }
        }

        private void btRetry_Click(object sender, EventArgs e)
        {
            // The timer is stopped first so that no later tick refreshes or closes the form again.
            this.mProcessCheckTimer.Stop();
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.mProcessCheckTimer.Stop();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// ProcessName has no ".exe" suffix, so names in the list must be given without it. The
        /// match is exact and case-sensitive. Each running instance adds its own line, so
        /// duplicates can appear.
        /// </summary>
        private static List<string> GetRunningProcesses(List<string> processNames)
        {
            List<string> output = new List<string>();
            foreach (Process p in Process.GetProcesses())
            {
                // Mono reads the name from /proc only now and throws for a process that ended
                // since the list was taken (Windows takes the names with the list): skip it.
                try { p.ProcessName.ToString(); } catch (InvalidOperationException) { continue; }
                // Contains compares with the list's default string equality against each process's
                // name.
                if (processNames.Contains(p.ProcessName))
                {
                    // The ".exe" suffix is added only for display: a process named "setup" with
                    // the window title "Install" shows as "setup.exe - Install".
                    string info = p.ProcessName + ".exe";
                    // A process without a main window title is listed by its name alone.
                    if (!string.IsNullOrEmpty(p.MainWindowTitle))
                        info += " - " + p.MainWindowTitle;
                    output.Add(info);
                }
            }
            return output;
        }

        /// <summary>
        /// This returns true when processes were still running and the user cancelled or closed the
        /// dialog. It returns false once none remain. Retry checks again and opens a new form if
        /// processes remain.
        /// </summary>
        public static bool ProcessesRunning(List<string> processNames)
        {
            DialogResult result = DialogResult.Retry;
            // Each Retry pass starts with a fresh scan, so a form is built only while matches
            // remain.
            while (result == DialogResult.Retry)
            {
                List<string> currentProcs = RunningProcessForm.GetRunningProcesses(processNames);
                if (currentProcs != null && currentProcs.Count > 0)
                {
                    // Each pass creates a new form, and the using block disposes it once its
                    // dialog ends.
                    using (RunningProcessForm processForm = new RunningProcessForm(processNames))
                    {
                        result = processForm.ShowDialog();
                    }
                }
                else
                {
                    // If none are running up front, no dialog is shown at all.
                    result = DialogResult.OK;
                }
            }
            // Cancel, or closing the modal dialog by its close box (which yields Cancel), gives a
            // result other than OK and so returns true.
            return result != DialogResult.OK;
        }
    }
}
