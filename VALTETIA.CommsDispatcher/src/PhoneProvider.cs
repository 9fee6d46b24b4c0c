/*
 * Sends calls to a local client, either through the protocol handler or over a named pipe that the
 * client listens on. It is available only when the registered handler is one of its two known
 * process names and that process is running. Numbers and passcodes are stripped to dialable
 * characters before the base class builds the URI. MakeRequest uses the base shell start in
 * protected mode and otherwise writes the URI as one line to the first matching pipe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text.RegularExpressions;
using VALTETIA.Common;
using log4net;
using System.Reflection;

namespace VALTETIA.CommsDispatcher
{
    internal class PhoneProvider : BaseUriProvider
    {
        #region readonly values...

        /// <summary>
        /// Checked in list order; the first name found in the pipe namespace is used.
        /// </summary>
        private static readonly List<string> PipeNames = new List<string>
            {
                "urlhandler",
                "avaya.urlhandler",
            };

        /// <summary>
        /// Only these registered handler names make this provider eligible, matched exactly and
        /// case-sensitively.
        /// </summary>
        private static readonly List<string> ProcessNames = new List<string>
            {
                "AvayaFlare",
                "onexcui",
            };
        
        private const string PipePathPrefix = @"\\.\pipe\";

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region overrides...

        public override bool MakeCall(string calledParty)
        {
            // Example: "+1 (555) 010-9999" becomes "+15550109999" before the URI is built.
            return base.MakeCall(FormatUri(calledParty));
        }

        public override bool JoinConference(string conferenceUri, string passcode)
        {
            // Example: passcode "12 34#" becomes "1234#"; pause letters and any other characters
            // are dropped.
            return base.JoinConference(FormatUri(conferenceUri), FormatPasscode(passcode));
        }

        protected override bool ProviderAvailable(string registeredProcess)
        {
            bool retValue = false;

            logger.Debug(string.Format("ProviderAvailable [{0}]", registeredProcess));

            if (!string.IsNullOrEmpty(registeredProcess) && ProcessNames.Exists(name => name == registeredProcess))
            {
                logger.Debug(string.Format("ProviderAvailable [{0}] is OK", registeredProcess));
                retValue = base.ProviderAvailable(registeredProcess);
            }
            return retValue;
        }

        private string FormatUri(string uri)
        {
            // Keeps only digits and plus signs.
            return Regex.Replace(uri, @"[^\d+]", string.Empty);
        }

        private string FormatPasscode(string passcode)
        {
            return Regex.Replace(passcode, @"[^\d*#]", string.Empty);
        }
        
        protected override bool MakeRequest(string targetUrl)
        {
            bool retValue = false;
            // The protected-mode path goes through the base method, which rechecks Available; the
            // pipe path does not recheck.
            if (SystemUtilities.IsProtectedMode())
            {
                retValue = base.MakeRequest(targetUrl);
            }
            else
            {
                string pipeName = FindNamedPipe();
                if (!string.IsNullOrEmpty(pipeName))
                {
                    logger.Debug(string.Format("Invoking {0} via the Named Pipe {1}", targetUrl, pipeName));

                    NamedPipeClientStream pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
                    StreamWriter sw = new StreamWriter(pipeStream);
                    try
                    {
                        // Waits up to 10 000 ms. A timeout raises an exception that the catch
                        // below logs, leaving the result false.
                        pipeStream.Connect(10000);
                        if (pipeStream.IsConnected)
                        {
                            sw.AutoFlush = true;
                            sw.WriteLine(targetUrl);
                            sw.Close();

                            // True means the line was written, not that the client placed the
                            // call.
                            retValue = true;
                        }
                        else
                        {
                            throw new TimeoutException("Failure to connect to other UC Client instance");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("Error invoking {0} via the Named Pipe {1} [{2}]", targetUrl, pipeName, ex.Message));
                    }
                    finally
                    {   sw.Close();   }
                }
                else
                {   logger.Error("No named pipe to connect to other UC Client instance");   }
            }
            return retValue;
        }

        private string FindNamedPipe()
        {
            string retValue = null;

            string[] namedPipes = Directory.GetFiles(PipePathPrefix);

            if (namedPipes != null && namedPipes.Length > 0)
            {
                foreach (var pipeName in PipeNames)
                {
                    // Exact, case-sensitive comparison of each full path.
                    if (!string.IsNullOrEmpty(Array.Find(namedPipes, s => s.Equals(PipePathPrefix + pipeName))))
                    {
                        retValue = pipeName;
                        break;
                    }
                }
            }
            return retValue;
        }

        #endregion
    }
}
