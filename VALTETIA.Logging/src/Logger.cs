/*
 * Configures log4net for the application on the first call only. It publishes the log directory,
 * app name, process and user identity as global context properties, then loads the XML config file
 * if it exists; a lock plus flag turns later or concurrent calls into no-ops.
 */
using log4net;
using System;
using System.IO;
using VALTETIA.Common;
using System.Diagnostics;
namespace VALTETIA.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Stays null until ConfigureLogging runs.
        /// </summary>
        public static string LoggingDirectory { get; private set; }

        private static bool configured = false;
        private static object configLock = new object();
        public static void ConfigureLogging(string path, string appName)
        {
            lock (configLock)
            {
                if (!configured)
                {
                    LoggingDirectory = Path.Combine(SystemUtilities.UserApplicationDataDirectory, appName);
                    // For path "C:\App" this gives "C:\App\Logs\log4net.config".
                    var configFile = Path.Combine(Path.Combine(path, "Logs"), "log4net.config");

                    // These properties are set before the config is loaded, so the config can
                    // refer to them.
                    GlobalContext.Properties["LoggingDir"] = LoggingDirectory;
                    GlobalContext.Properties["AppName"] = appName;
                    GlobalContext.Properties["Procid"] = string.Format("{0}({1})", Process.GetCurrentProcess().ProcessName, Process.GetCurrentProcess().Id);
                    GlobalContext.Properties["Username"] = Environment.UserName + (string.IsNullOrEmpty(Environment.UserDomainName) ? string.Empty : "." + Environment.UserDomainName);

                    // When the file is missing, no configuration is applied, and because the flag
                    // is still set, later calls will not retry.
                    if (File.Exists(configFile))
                    {
                        log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(configFile));
                    }

                    configured = true;
                }
            }
        }
    }
    
}
