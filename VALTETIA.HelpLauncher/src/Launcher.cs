/*
 * Starts the help viewer on the index page of a help folder chosen from the working directory, the
 * UI culture and the CRM integration settings. Run parses the process command line into
 * LauncherCommands and resolves the folder. With AppName it goes through the application's
 * registered configuration, otherwise it uses the default variant. It then runs a HelpForm as the
 * main window. ShowHelp instead opens one shared, non-modal HelpForm inside an already running
 * application. Configuration failures fall back to a default folder after a message box.
 */
using VALTETIA.UserControls;
using System;
using VALTETIA.CommandLine;
using System.Windows.Forms;
using System.IO;
using VALTETIA.CustomConfiguration;
using VALTETIA.Common;
using VALTETIA.Languages;
using System.Globalization;


namespace VALTETIA.HelpLauncher
{
    /// <summary>
    /// Options filled in by CommandLineParser from the switches named in the attributes.
    /// </summary>
    public class LauncherCommands 
    {
        [CommandLineSwitch("AppName", "The application name to use to access the registry")]
        public string AppName { get; set; }

        [CommandLineSwitch("NoLocalisation", "To set that there should be no Localisation")]
        public bool NoLocalisation { get; set; }
    }

    public static class Launcher
    {
        #region Private members
        /// <summary>
        /// The single help window opened by ShowHelp; it is cleared on close so the next call
        /// builds a new one.
        /// </summary>
        private static HelpForm helpForm;
        #endregion

        #region Private methods
        private static void RunHelp(string path, bool localised)
        {
            // Blocks in the message loop until the form closes; no about box allocator is passed
            // on this path.
            System.Windows.Forms.Application.Run(new HelpForm(PathToUri(path), null, localised));
        }

        public static void ShowHelp(string helpDir, IAboutBoxAllocator aboutBoxAllocator, bool localised = true)
        {
            if (helpForm == null)
            {
                // The directory, allocator and localised flag only take effect when the window is
                // created; while a window is open, later calls just show it again with its
                // original page.
                helpForm = new HelpForm(PathToUri(helpDir), aboutBoxAllocator, localised);
                helpForm.FormClosed += OnHelpFormClosed;
            }

            helpForm.Show();
        }

        static void OnHelpFormClosed(object sender, FormClosedEventArgs e)
        {
            helpForm = null;
        }
        #endregion

        #region Public Helpers

        private static Uri PathToUri(string path)
        {
            path = Path.Combine(path.Trim(), "index.html");
            // Collapses doubled backslashes after the first two characters, so a network share's
            // leading "\\" is kept, before building an absolute file Uri; a relative path makes
            // the Uri constructor throw.
            return new Uri(path.Substring(0, 2) + path.Substring(2).Replace(@"\\", @"\"), UriKind.Absolute);
        }

        public static string BuildPathFromConfig(string path)
        {
            LangUtils.SetupLanguagePack();
            CultureInfo cinfo = LangUtils.CurrentUICulture;

            string appendFullLocale = Path.Combine(path, cinfo.Name);
            string appendLocale = Path.Combine(path, cinfo.TwoLetterISOLanguageName);

            string helpDirectory = path;

            // For culture fr-FR this tries path\fr-FR, then path\fr, and otherwise stays on path;
            // this step is outside the try, so its failures reach the caller.
            if (Directory.Exists(appendFullLocale))
            {
                helpDirectory = appendFullLocale;
            }
            else if (Directory.Exists(appendLocale))
            {
                helpDirectory = appendLocale;
            }

            string result = Path.Combine(helpDirectory, HelpConfiguration.Default);

            try
            {
                CrmIntegrationConfigItem config = ApplicationConfiguration.CrmIntegrationConfiguration;

                if (config != null)
                {
                    // Dynamics4_0 selects the dynamics folder and Sfdc the sfdc folder; any other
                    // adapter, or no integration configuration, keeps the default folder.
                    switch (config.CrmAdapter)
                    {
                        case Galdevia.VALTETIA.CrmIntegration.Types.CrmAdapterType.Dynamics4_0:
                            result = Path.Combine(helpDirectory, HelpConfiguration.Dynamics);
                            break;
                        case Galdevia.VALTETIA.CrmIntegration.Types.CrmAdapterType.Sfdc:
                            result = Path.Combine(helpDirectory, HelpConfiguration.Salesforce);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // The locale folder chosen above is kept; only the variant falls back to default.
                MessageBox.Show("Failed to build help path from configuration. Using default.");
            }

            return result;
        }
        #endregion

        #region Private Helpers
        
        /// <summary>
        /// Builds the path from config.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="appName">Name of the app.</param>
        /// <returns></returns>
        private static string BuildPathFromConfig(string path, string appName)
        {
            // Unlike the public overload's result, this fallback has no locale subfolder.
            string result = Path.Combine(path, HelpConfiguration.Default);

            try
            {
                // Registered before the public overload runs, since that overload reads
                // ApplicationConfiguration.CrmIntegrationConfiguration.
                ApplicationConfiguration.RegisterConfiguration(new AppConfig(appName));
                result = BuildPathFromConfig(path);
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to build help path from configuration. Using default.");
            }

            return result;
        }
        #endregion

        public static void Run(string workingDir)
        {
            string helpPath = Path.Combine(workingDir, HelpInstall.InstallFolder);

            try
            {
                // parse commands
                LauncherCommands lc = new LauncherCommands();
                CommandLineParser clp = new CommandLineParser(Environment.CommandLine, lc);

                // When parsing fails, nothing is shown and the method returns.
                if (clp.Parse())
                {
                    if (!String.IsNullOrEmpty(lc.AppName))
                    {
                        helpPath = BuildPathFromConfig(helpPath, lc.AppName);
                    }
                    else
                    {
                        helpPath = Path.Combine(helpPath, HelpConfiguration.Default);
                    }

                    // Both calls must come before the first window is created, because
                    // SetCompatibleTextRenderingDefault throws once a window exists.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Localisation is on unless the NoLocalisation switch was given.
                    RunHelp(helpPath, !lc.NoLocalisation);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the help form, is shown with its full text
                // instead of ending the process unhandled.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Identifies the application to ApplicationConfiguration; both keys are derived from the
        /// application name given on the command line.
        /// </summary>
        private class AppConfig : IApplicationConfiguration
        {
            private string applicationName;

            public AppConfig(string app)
            {
                this.applicationName = app;
            }

            public string ApplicationConfigurationKey 
            {
                get { return ApplicationData.AppNameToKey(this.applicationName); }
            }

            public string ApplicationUserDataKey
            {
                get { return ApplicationData.AppNameToUserKey(this.applicationName); }
            }
        }
    }
}
