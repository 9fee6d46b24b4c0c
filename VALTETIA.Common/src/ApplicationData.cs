/*
 * Gathers the registry paths and version text shared by the two add-ins and the notification
 * service. Each nested class builds three paths from its name: a machine path that includes the
 * release version, a per-user path without it, and the same machine path under Wow6432Node. The
 * release version is cut from the file version of the executing assembly. The two AppNameTo
 * methods map a display name, ignoring case, to the matching machine or user path.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;


namespace VALTETIA.Common
{
    public static class ApplicationData
    {
        #region Registry Data
        public enum RegistryElement
        {
            CustomConfiguration,
            InstallDirectory
        }

        public enum CollaborationRegistryElement
        {
            ConferenceDetails,
            Helper,
        }

        public const String AppRootKey = @"SOFTWARE\Galdevia\VALTETIA";
        public const String Wow6432AppRootKey = @"SOFTWARE\Wow6432Node\Galdevia\VALTETIA";
        private const String LocalMachineKeyFormat = @"{0}\{1}\{2}";
        /// <summary>
        /// Root and application name only, so the per-user path stays the same across releases, for
        /// example SOFTWARE\Galdevia\VALTETIA\Office Add-in.
        /// </summary>
        private const String CurrentUserKeyFormat = @"{0}\{1}";
        public const String CollaborationKey = @"SOFTWARE\Galdevia\Collaboration";        


        public static class OfficeAddin
        {
            public const String Name = "Office Add-in";
            public const String InstallPackage = "VALTETIA.OfficeAddin";
            /// <summary>
            /// Being static readonly, the version is read once, when the nested class is first
            /// used, and not on every access.
            /// </summary>
            public static readonly String Registry = String.Format(LocalMachineKeyFormat, AppRootKey, VersionGaldeviaRelease, Name);
            public static readonly String UserRegistry = String.Format(CurrentUserKeyFormat, AppRootKey, Name);
            public static readonly String Wow6432Registry = String.Format(LocalMachineKeyFormat, Wow6432AppRootKey, VersionGaldeviaRelease, Name);
        }

        public static class NotificationService
        {
            public const String Name = "Notification Service";
            public const String InstallPackage = "VALTETIA.NotificationService";
            public static readonly String Registry = String.Format(LocalMachineKeyFormat, AppRootKey, VersionGaldeviaRelease, Name);
            public static readonly String UserRegistry = String.Format(CurrentUserKeyFormat, AppRootKey, Name);
            public static readonly String Wow6432Registry = String.Format(LocalMachineKeyFormat, Wow6432AppRootKey, VersionGaldeviaRelease, Name);
        }

        public static class BrowserAddin
        {
            public const String Name = "Browser Add-in";
            public const String InstallPackage = "VALTETIA.BrowserAddin";
            public static readonly String Registry = String.Format(LocalMachineKeyFormat, AppRootKey, VersionGaldeviaRelease, Name);
            public static readonly String UserRegistry = String.Format(CurrentUserKeyFormat, AppRootKey, Name);
            public static readonly String Wow6432Registry = String.Format(LocalMachineKeyFormat, Wow6432AppRootKey, VersionGaldeviaRelease, Name);

        }

        /// <summary>
        /// Returns null for an empty name or for any name other than the three application names.
        /// The comparison ignores case, so "office add-in" also gives the Office add-in machine
        /// path.
        /// </summary>
        public static String AppNameToKey( String appName ) 
        {
            String returnVal = null;

            if (!String.IsNullOrEmpty(appName))
            {
                if (String.Compare(appName, BrowserAddin.Name, true) == 0)
                {
                    returnVal = BrowserAddin.Registry;
                }
                else if (String.Compare(appName, OfficeAddin.Name, true) == 0)
                {
                    returnVal = OfficeAddin.Registry;
                }
                else if (String.Compare(appName, NotificationService.Name, true) == 0)
                {
                    returnVal = NotificationService.Registry;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Same lookup as AppNameToKey, but it returns the per-user path, again with null for empty
        /// or unknown names.
        /// </summary>
        public static String AppNameToUserKey(String appName)
        {
            String returnVal = null;

            if (!String.IsNullOrEmpty(appName))
            {
                if (String.Compare(appName, BrowserAddin.Name, true) == 0)
                {
                    returnVal = BrowserAddin.UserRegistry;
                }
                else if (String.Compare(appName, OfficeAddin.Name, true) == 0)
                {
                    returnVal = OfficeAddin.UserRegistry;
                }
                else if (String.Compare(appName, NotificationService.Name, true) == 0)
                {
                    returnVal = NotificationService.UserRegistry;
                }
            }

            return returnVal;
        }
        #endregion

        #region Assembly Version Data
        public static String VersionGaldeviaRelease 
        {
            get 
            {
                Match match = Regex.Match(VersionFullFourPart, @"^[0-9]+\.[0-9]+\.[0-9]+");
                return "v" + match.Value;
            }
        }

        public static String VersionFullFourPart 
        {
            get
            {
                // Reads the Win32 file version resource of the assembly file on disk, which is set
                // separately from the assembly version and can differ from it.
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                return fileVersionInfo.FileVersion; 
            }
        }
        #endregion
    }
}
