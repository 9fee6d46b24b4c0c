using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using VALTETIA.UserControls;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.Languages;
using VALTETIA.OfficeSmartTag;
using VALTETIA.HelpLauncher;

namespace VALTETIA.OfficeAddinInstall
{
	/// <summary>
	/// Office Addin Install Class. Includes Register, Unregister and Install functionality
	/// </summary>
    [RunInstaller(true)]
    public class OfficeAddinInstaller : Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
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
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public OfficeAddinInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Install
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            if (stateSaver == null)
            {
                throw new ArgumentNullException("stateSaver");
            }

            // In silent mode open Office applications never block the install. Otherwise the
            // InstallException aborts it and the installer framework rolls back.
            if (!RunningInSilentMode() &&
                RunningProcessForm.ProcessesRunning(Constants.OfficeProcesses))
            {
                throw new InstallException("Office Applications are still running." + System.Environment.NewLine + "The installation will be canceled.");
            }

            LangUtils.SetupLanguagePack();

            // The description is read before registering, so a missing "description" parameter
            // aborts the install before anything is registered.
            OutlookRegistration.Register(VALTETIA.Languages.Properties.Resources.trademark, GetOutlookAddinProperty("description"), Context.Parameters["manifest"]);
            // From here on a rollback must undo the registrations.
            stateSaver["registered"] = true;

            try
            {
                // Removes any earlier registration before registering again. Errors are ignored so
                // that a missing prior registration does not stop the install.
                SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Action, typeof(SmartTagAction));
                SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Recognizer, typeof(SmartTagRecognizer));
            }
            catch { /* suppress */ }

            SmartTagRegistration.Register(SmartTagRegistration.SmartTagType.Action, typeof(SmartTagAction));
            SmartTagRegistration.Register(SmartTagRegistration.SmartTagType.Recognizer, typeof(SmartTagRecognizer));
        }

        /// <summary>
        /// Rollback
        /// </summary>
        /// <param name="savedState"></param>
        public override void Rollback(IDictionary savedState)
        {
            try
            {
                // Every error is swallowed so that rollback itself never fails, including a failed
                // help uninstall.
                base.Rollback(savedState);

                if (savedState != null && savedState.Contains("registered"))
                {
                    OutlookRegistration.Unregister();
                    SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Action, typeof(SmartTagAction));
                    SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Recognizer, typeof(SmartTagRecognizer));
                }

                HelpInstall.Uninstall(Context.Parameters["targ"]);
            }
            catch { /* suppress */ }
        }

        /// <summary>
        /// Commit
        /// </summary>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);

            // The install folder is recorded before help is installed from the same "targ" path.
            OfficeConfiguration.InstallDirectory = Context.Parameters["targ"];

            HelpInstall.Install(Context.Parameters["targ"]);
        }

		/// <summary>
		/// Uninstall
		/// </summary>
		/// <param name="savedState"></param>
		public override void Uninstall(System.Collections.IDictionary savedState)
		{
            base.Uninstall(savedState);

            if (!RunningInSilentMode() &&
                RunningProcessForm.ProcessesRunning(Constants.OfficeProcesses))
            {
                throw new InstallException("Office Applications are still running." + System.Environment.NewLine + "The uninstallation will be canceled.");
            }

            OutlookRegistration.Unregister();

            try
            {
                // Errors are ignored so that uninstall continues even when the smart tags are
                // already gone.
                SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Action, typeof(SmartTagAction));
                SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Recognizer, typeof(SmartTagRecognizer));
            }
            catch { /* suppress */ }

            // Unlike rollback, a failure here is not caught and fails the uninstall.
            HelpInstall.Uninstall(Context.Parameters["targ"]);
        }

        /// <summary>
        /// Checks to see if we are in a silent install
        /// </summary>
        /// <returns>True if installing in silent mode</returns>
        private bool RunningInSilentMode()
        {
            bool silent = false;

            try
            {
                // A missing "ui" converts to 0 and so counts as silent, while a non-numeric value
                // throws, is caught and counts as not silent. Only values below 3 skip the
                // running-Office check.
                silent = Convert.ToInt32(Context.Parameters["ui"]) < 3;
            }
            catch { /* suppress */ }

            return silent;
        }

        /// <summary>
        /// Simple wrapper method for getting
        /// property name.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>String associated with the key</returns>
        private string GetOutlookAddinProperty(string key)
        { 
            string prop = Context.Parameters[key];
            
            // A null or empty parameter fails the install here instead of registering a blank
            // string.
            if (String.IsNullOrEmpty(prop)) 
            {
                throw new InstallException(key + " is null.");
            }

            return LangUtils.GetString(prop);
        }
    }
}
