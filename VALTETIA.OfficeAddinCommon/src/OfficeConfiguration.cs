/*
 * Supplies the Office add-in's configuration through one shared instance, which Register hands to
 * ApplicationConfiguration. The pattern rules, range rules and passcode tokens are each fetched
 * from ApplicationConfiguration on first read and kept in fields for later reads. The install
 * directory is read from and written to the registry, and building the instance sets up logging in
 * that directory.
 */
using System.Collections.Generic;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.Logging;

namespace VALTETIA.OfficeAddinCommon
{
    /// <summary>
    /// Implementation of <see cref="IApplicationConfiguration"/> for the Office add-in, with the install directory kept in the registry.
    /// </summary>
    public class OfficeConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// Created when the class is first touched, so the constructor and its logging setup run
        /// before Instance or Register return.
        /// </summary>
        private static OfficeConfiguration configuration = new OfficeConfiguration();
        private List<IPatternMatchingRule> patternRules;
        private List<IRangeMatchingRule> rangeRules;
        private string passcodeTokens;

        public static OfficeConfiguration Instance
        {
            get { return configuration; }
        }

        private OfficeConfiguration()
        {
            try
            {
                // Any exception from reading the install directory or configuring logging is
                // swallowed, so building the shared instance does not fail here.
                Logger.ConfigureLogging(InstallDirectory, "Office Add-in");
            }
            catch { }
        }

        public static void Register()
        {
            ApplicationConfiguration.RegisterConfiguration(configuration);
        }

        #region IApplicationConfiguration Members

        public List<IPatternMatchingRule> CustomPatternMatchingRules
        {
            get
            {
                // A null result from the source leaves the field null, so the source is asked
                // again on the next read.
                if (patternRules == null)
                {
                    patternRules = ApplicationConfiguration.OfficePatternMatchingRules;
                }
                return patternRules;
            }
        }

        public List<IRangeMatchingRule> CustomRangeMatchingRules
        {
            get
            {
                if (rangeRules == null)
                {
                    rangeRules = ApplicationConfiguration.OfficeRangeMatchingRules;
                }
                return rangeRules;
            }
        }

        public string CustomPasscodeTokens
        {
            get
            {
                if (passcodeTokens == null)
                {
                    var conferenceConfig = ApplicationConfiguration.ConferenceDialerConfiguration;
                    // Without a conference dialer configuration an empty string is cached, which
                    // stops later reads from repeating the lookup.
                    passcodeTokens = conferenceConfig == null ? string.Empty : conferenceConfig.PasscodeTokens;
                }

                return passcodeTokens;
            }
        }

        #endregion

        /// <summary>
        /// Path where the Office add-in has been installed.
        /// </summary>
        public static string InstallDirectory
        {
            get
            {
                // The empty string is the value returned when the registry has no install
                // directory entry.
                return (string)ApplicationData.RegistryElement.InstallDirectory.GetRegistryData(string.Empty);
            }
            set
            {
                ApplicationData.RegistryElement.InstallDirectory.SetRegistryData(value);
            }
        }

        #region IApplicationConfiguration Members


        public string ApplicationConfigurationKey
        {
            get { return ApplicationData.OfficeAddin.Registry; }
        }

        public string ApplicationUserDataKey
        {
            get { return ApplicationData.OfficeAddin.UserRegistry; }
        }

        #endregion
    }
}
