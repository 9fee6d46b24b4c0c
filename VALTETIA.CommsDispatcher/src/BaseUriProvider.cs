/*
 * Places calls through whatever program the Windows registry names as the handler for a custom URI
 * protocol. It counts that handler as available only while a process with the handler's executable
 * name is running. Available reads the handler name from the registry on every access and passes
 * it to the virtual ProviderAvailable, which subclasses narrow. MakeCall and JoinConference build
 * a URI and pass it to the virtual MakeRequest. MakeRequest checks Available again before starting
 * the URI through the shell, so each request repeats the registry read and the process scan.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;
using log4net;
using System.Reflection;
using Microsoft.Win32;

namespace VALTETIA.CommsDispatcher
{
    internal class BaseUriProvider : ITelephonyProvider
    {
        #region constant and readonly values...

        private const string Protocol = "avaya-flare";
        /// <summary>
        /// The first placeholder takes the verb and the second the target, so MakeCall("5551234")
        /// yields the protocol followed by ":call?5551234".
        /// </summary>
        private const string UriFormat = Protocol + ":{0}?{1}";
        /// <summary>
        /// Registry path, under the classes root, of the shell command that opens this protocol's
        /// URIs; RegisteredProcessForUri reads its default value.
        /// </summary>
        private const string RegistryCommand = Protocol + @"\shell\open\command";
        
        /// <summary>
        /// Joins the conference address and passcode with a comma, so a conference request ends in
        /// "call?addr,1234"; Dispatcher.MakeCall splits its input on the same character.
        /// </summary>
        private const string ConferenceUriFormat = "{0},{1}";

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        
        #region properties...

        /// <summary>
        /// The lower-case member name goes into the URI verbatim through ToString, so renaming it
        /// changes the URI.
        /// </summary>
        private enum FlareUriVerb
        {
            call,
        }

        public bool Available
        {
            get
            {
                // Nothing is cached, so an uninstalled handler or an exited process shows up on
                // the next read.
                return ProviderAvailable(RegisteredProcessForUri);
            }
        }

        #endregion

        #region public methods...

        public virtual bool MakeCall(string calledParty)
        {
            return MakeRequest(string.Format(UriFormat, FlareUriVerb.call.ToString(), calledParty));
        }

        public virtual bool JoinConference(string conferenceUri, string passcode)
        {
            return MakeRequest(string.Format(UriFormat, FlareUriVerb.call.ToString(), string.Format(ConferenceUriFormat, conferenceUri, passcode)));
        }
        #endregion
        
        #region internal methods...
        
        /// <summary>
        /// Gives the handler's executable name without folder or extension. It gives an empty
        /// string when the key or value is missing, the pattern yields nothing, or the read throws.
        /// </summary>
        public static string RegisteredProcessForUri
        {
            get
            {
                string name = string.Empty;
                try
                {
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(RegistryCommand))
                    {
                        if (key != null)
                        {
                            // The unnamed default value holds the full command line, such as a
                            // quoted executable path followed by its arguments.
                            string registryValue = (string)key.GetValue(string.Empty, string.Empty);
                            if (!string.IsNullOrEmpty(registryValue))
                            {
                                // The first group takes either a quoted path or the first run of
                                // non-space characters, and the pattern needs at least one more
                                // character after it. Example: "C:\Apps\Tool.exe" "%1" matches,
                                // and the quoted path becomes commandLine.
                                Match match = new Regex("^(?<commandLine>(\"[^\"]+\"|(\\S)+))(?<remainder>.+)", RegexOptions.ExplicitCapture).Match(registryValue);

                                if (match != null && match.Groups["commandLine"] != null)
                                {
                                    string executable = match.Groups["commandLine"].Value;
                                    if (!string.IsNullOrEmpty(executable))
                                    {
                                        // Quotes are stripped before path parsing, so the example
                                        // becomes C:\Apps\Tool.exe and the name becomes Tool.
                                        executable = executable.Replace("\"", string.Empty);
                                        name = Path.GetFileNameWithoutExtension(executable);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed, so Available reports false instead of
                    // throwing.
                    logger.Error("Failed to get application name for URI protocol", exception);
                }

                return name;
            }
        }


        /// <summary>
        /// Is the provider available/running.
        /// If the registeredProcess is not registered due to an apllication uninstall then it is
        /// not considered available even though a process exists.
        /// </summary>
        /// <param name="registeredProcess"></param>
        /// <returns></returns>
        protected virtual bool ProviderAvailable(string registeredProcess)
        {
            bool retValue = false;

            if (!string.IsNullOrEmpty(registeredProcess))
            {
                // The name is matched without an extension, as GetProcessesByName expects, and any
                // running instance counts.
                retValue = Process.GetProcessesByName(registeredProcess).Length != 0;
            }
            logger.Debug(string.Format("Provider is Available({0}) = {1}",registeredProcess, retValue.ToString()));

            return retValue;
        }


        /// <summary>
        /// Returns true once the shell start has been issued; an exception from Process.Start
        /// propagates to the caller.
        /// </summary>
        protected virtual bool MakeRequest(string targetUrl)
        {
            bool retValue = false;

            // Rechecks availability here because subclasses reach this method through MakeCall
            // without a prior check of their own.
            if (Available)
            {
                logger.Debug(string.Format("Invoking {0} via the URI handler.", targetUrl));
                // Starting the URI as if it were a file name lets the shell resolve the protocol
                // through the registered command.
                Process.Start(targetUrl);
                retValue = true;
            }
            else
            {
                logger.Debug(string.Format("Not invoking {0} via the URI handler. Host process is not running.", targetUrl));
            }

            return retValue;
        }

        #endregion
    }
}
