/*
 * Public entry point that takes call and web-collaboration requests, runs them on background
 * delegates and hands calls to an ordered list of telephony providers. The static constructor
 * builds that list once. MakeCall splits a conference request into number and passcode and
 * normalises the passcode from configuration. InvokeTelephonyMethod then tries each available
 * provider until one reports success. If none succeeds or the call throws, the completion callback
 * shows an error dialog whose text BuildErrorMessage picks from the registered URI handler, the
 * registry flag and the server configuration.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.Languages.Properties;
using log4net;
using Microsoft.Win32;
using System.Windows.Forms;

namespace VALTETIA.CommsDispatcher
{
    public static class Dispatcher
    {
        #region local variables...

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private delegate bool MakeCallDelegate(string calledPartyUri);

        private delegate void StartWebCollaborationDelegate(string collaborationUrl);

        /// <summary>
        /// Kept in a field so the completion callbacks call EndInvoke on the same delegate instance
        /// that began the work.
        /// </summary>
        private static MakeCallDelegate invokeMakeCall;

        private static StartWebCollaborationDelegate invokeStartWebCollaboration;

        /// <summary>
        /// Lets one provider loop serve both MakeCall and JoinConference.
        /// </summary>
        private delegate bool TelephonyMethodDelegate(ITelephonyProvider provider);

        private static IWebCollaboration webCollaborationProvider;

        private static List<ITelephonyProvider> telephonyProviders;

        #endregion

        #region constructor...
        
        /// <summary>
        /// Runs once, on first use of Dispatcher; the provider list is fixed afterwards, so later
        /// registry or configuration changes are not picked up.
        /// </summary>
        static Dispatcher()
        {
            AllocateProviders();
            invokeMakeCall = MakeCall;
            invokeStartWebCollaboration = StartWebCollaboration;
        }

        #endregion

        #region public methods...

        /// <summary>
        /// Reads a per-user string value. A missing key or value gives false, and so does text that
        /// Boolean.TryParse rejects. A non-string value makes the cast throw, which is logged and
        /// also gives false.
        /// </summary>
        private static bool AllowAnyClient
        {
            get
            {
                bool retValue = false;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Avaya\VALTETIA"))
                    {
                        if (key != null)
                        {
                            Boolean.TryParse((string)key.GetValue("AllowAnyClient", Boolean.FalseString), out retValue);
                        }
                    }
                }
                catch (Exception exception)
                {   logger.Debug("AllowAnyClient failure.", exception); }

                return retValue;
            }
        }

        private static void AllocateProviders()
        {
            webCollaborationProvider = new BrowserBasedWebCollaboration();

            // Order matters: providers are tried in list order and the first success wins. The
            // server-based provider's Available is always true, so it comes last as the fallback.
            telephonyProviders = new List<ITelephonyProvider>();
            telephonyProviders.Add(new PhoneProvider());
            telephonyProviders.Add(new LyncProvider());

            if (AllowAnyClient)
            {
                logger.Info("Allowing any UC Client to provide Flare URI service.");
                telephonyProviders.Add(new BaseUriProvider());
            }

            if (!string.IsNullOrEmpty(ApplicationConfiguration.ServerUrl))
            {
                telephonyProviders.Add(new RemoteEndpointProvider(ApplicationConfiguration.ServerUrl));
                logger.Debug("Allocating RemoteEndpointProvider.");
            }
        }

        public static void StartWebCollaborationAsync(string collaborationUrl)
        {
            // Returns at once; the URL check in the provider runs on the background thread, so an
            // invalid URL surfaces only in the completion log.
            invokeStartWebCollaboration.BeginInvoke(collaborationUrl, OnStartWebCollaborationCompleted, null);
        }

        private static void StartWebCollaboration(string collaborationUrl)
        {
            webCollaborationProvider.Start(collaborationUrl);
        }

        private static void OnStartWebCollaborationCompleted(IAsyncResult ar)
        {
            // EndInvoke rethrows any exception raised in the background call, and here it is only
            // logged.
            try
            {   invokeStartWebCollaboration.EndInvoke(ar);  }
            catch (Exception ex)
            {   logger.Error("Start Web Collaboration failure: ", ex);  }
        }

        public static void MakeCallAsync(string calledPartyUri)
        {
            // The caller gets no result; the outcome appears only as an error dialog raised from
            // the completion callback.
            invokeMakeCall.BeginInvoke(calledPartyUri, OnMakeCallCompleted, null);
        }

        /// <summary>
        /// Prepare an error message to be used when the invoke call fails.
        /// This is written specifically for 1:N implementations
        /// The URI Process name is appended.  If it is MOC, Lync or Flare then there is a dependent error
        /// If not, there might be an Avaya One-X app installed but the one-X launch error message is 
        /// sufficient in this case.
        /// If no string results then we indicate the required application
        /// </summary>
        /// <returns></returns>
        private static string BuildErrorMessage()
        {
            string errorMessage;

            // Re-reads the registry, so the message reflects the handler registered at the time of
            // the failure.
            string processName = BaseUriProvider.RegisteredProcessForUri;
            if (string.IsNullOrEmpty(processName))
            {
                // With no registered handler, the message depends only on whether a server URL is
                // configured.
                if (string.IsNullOrEmpty(ApplicationConfiguration.ServerUrl))
                {   errorMessage = Resources.errorNoURIHandler;  }
                else
                {   errorMessage = Resources.errorNoServer; }
            }
            else if (processName == "AvayaFlare")// Flare
            {
                if (!string.IsNullOrEmpty(ApplicationConfiguration.ServerUrl))
                {   errorMessage = Resources.errorNoFlareNoServer;   }
                else
                {   errorMessage = Resources.errorNoFlare;  }
            }
            else if (processName=="MocAddin" || processName=="LyncAddin")// OCS 2007 or Lync 2010/2013/2015
            {
                errorMessage = Resources.errorNoLync;
            }
            else if (AllowAnyClient)
            {
                // Reached only for a handler other than the named processes, when the registry
                // flag is set; the message is formatted with that process name.
                errorMessage = string.Format(Resources.errorNoUcClient, processName);
            }
            else if (string.IsNullOrEmpty(ApplicationConfiguration.ServerUrl))
            {   errorMessage = Resources.errorNoURIHandler; }
            else // Server but no process
            {   errorMessage = Resources.errorNoServer; }

            logger.Debug(string.Format("BuildErrorMessage(app={0}, server={1}) = {2}",
                processName, ApplicationConfiguration.ServerUrl, errorMessage));

            return errorMessage;
        }

        private static void OnMakeCallCompleted(IAsyncResult ar)
        {
            try
            {
                // False means no provider was available or every available provider returned false
                // or threw.
                if (!invokeMakeCall.EndInvoke(ar))
                {
                    MessageBox.Show(BuildErrorMessage(),
                        Resources.errorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions also lead to the dialog, for example the ArgumentException that
                // MakeCall raises for an empty URI.
                MessageBox.Show(BuildErrorMessage(),
                    Resources.errorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                logger.Error("Make Call failure: ", ex);
            }
        }

        private static bool MakeCall(string calledPartyUri)
        {
            bool retValue = false;

            logger.Debug("MakeCall:" + calledPartyUri);

            if (string.IsNullOrEmpty(calledPartyUri))
            {
                throw new ArgumentException("calledPartyUri cannot be null or empty");
            }

            // Empty pieces are dropped. "5551234,,9876" gives two parts and is treated as a
            // conference. "5551234," gives one part and is dialled as the original text, comma
            // included. Three or more parts are also dialled as one string.
            string[] uriParts = calledPartyUri.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            
            if (uriParts.Length == 2)
            {
                // URI is a conference URI, so pass to URI handlers calling JoinConference
                string passcode = NormalisePasscode(uriParts[0], uriParts[1]);
                // Only the passcode is normalised; the conference number goes to each provider
                // unchanged.
                retValue = InvokeTelephonyMethod(provider => provider.JoinConference(uriParts[0], passcode));
            }
            else
            {
                // URI is single telephony URI, so pass to URI handlers calling MakeCall    
                retValue = InvokeTelephonyMethod(provider => provider.MakeCall(calledPartyUri));
            }

            return retValue;
        }

        /// <summary>
        /// Returns true at the first provider that is available and whose method returns true. An
        /// unavailable provider, a false result or an exception moves the loop to the next
        /// provider, and an exception is logged only at Info level.
        /// </summary>
        private static bool InvokeTelephonyMethod(TelephonyMethodDelegate method)
        {
            bool retValue = false;

            foreach (ITelephonyProvider provider in telephonyProviders)
            {
                try
                {
                    // For URI-based providers, Available is read here and again inside their
                    // MakeRequest.
                    if (provider.Available)
                    {
                        logger.Debug(string.Format("Invoking telephony method on {0}.", provider.GetType()));
                        if (method(provider))
                        {
                            logger.Debug(string.Format("Invoking telephony method on {0} success.", provider.GetType()));
                            retValue = true;
                            break;
                        }
                    }
                    else
                    {
                        logger.Debug(string.Format("Telephony method on {0} is not available.", provider.GetType()));
                    }
                }
                catch (Exception ex)
                {
                    logger.Info(string.Format("Failed to invoke telephony method on {0}.", provider.GetType()), ex);
                }
            }

            return retValue;
        }

        #endregion

        #region private methods...
        
        /// <summary>
        /// Returns the passcode unchanged if either argument is empty. Otherwise it always runs
        /// ConferencePasscode.NormalisePasscode. It uses the host rule when one is configured and
        /// the pair matches the user's host details, then the general rule if one is set, and a
        /// null rule otherwise.
        /// </summary>
        private static string NormalisePasscode(string number, string passcode)
        {
            string retValue = passcode;
            if (!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(passcode))
            {
                ConferenceDialerConfigItem config = ApplicationConfiguration.ConferenceDialerConfiguration;
                ConferenceConfiguration conferenceDetails = ApplicationConfiguration.UserConferenceDetails;

                // We've already made this call, so if this is the host call, we need to
                // use the configured host passcode normalisation (if specified), otherwise
                // we use the passcode normalisation option. Otherwise no passcode normalisation.
                if (conferenceDetails != null && config != null && !string.IsNullOrEmpty(config.HostcodeNormalisation) &&
                    conferenceDetails.IsHostConferenceDetails(number, passcode))
                {
                    retValue = ConferencePasscode.NormalisePasscode(passcode, config.HostcodeNormalisation);
                }
                else if (config != null && !string.IsNullOrEmpty(config.PasscodeNormalisation))
                {
                    retValue = ConferencePasscode.NormalisePasscode(passcode, config.PasscodeNormalisation);
                }
                else
                {
                    retValue = ConferencePasscode.NormalisePasscode(passcode, null);
                }
            }
            return retValue;
        }

        #endregion
    }
}
