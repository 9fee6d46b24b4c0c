/*
 * Places calls through a server-side call control service instead of a local client, so it needs
 * only a server URL. It reports itself always available, which makes it the last resort in
 * Dispatcher's provider order. A plain call succeeds once the server returns a call identifier. A
 * conference join places the call, polls until the call connects, then plays the passcode as tone
 * groups separated by timed pauses. The whole join blocks its thread for as long as this takes.
 */
using System;
using System.Threading;
using VALTETIA.CommsAIE;
using log4net;
using System.Reflection;

namespace VALTETIA.CommsDispatcher
{
    internal class RemoteEndpointProvider : ITelephonyProvider
    {
        #region const and readonly values...

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string UriPrefix = "tel:";
        /// <summary>
        /// Each lower-case p adds a two-second wait before the next group of tones; every other
        /// character, including an upper-case P, is sent with the tones.
        /// </summary>
        private const string DtmfPauseIndicator = "p";
        /// <summary>
        /// Milliseconds between call-status checks.
        /// </summary>
        private const int PollingInterval = 2000;
        /// <summary>
        /// Milliseconds waited per character after a group is sent, so a four-character group waits
        /// 2 000 ms.
        /// </summary>
        private const int DtmfInterval = 500;
        private AIETPCHandler aieCallRequestHandler;

        #endregion
        
        #region public methods...

        public bool Available
        {
            get
            {
                // The server is not contacted here, so a failure shows up only when a request is
                // made.
                return true;
            }
        }

        #endregion

        #region constructor...

        public RemoteEndpointProvider(string serverUrl)
        {
            if (string.IsNullOrEmpty(serverUrl))
            {	throw new ArgumentNullException("serverUrl");	}

            aieCallRequestHandler = new AIETPCHandler(serverUrl);
        }

        #endregion
        
        #region internal methods...
        
        public bool MakeCall(string calledPartyUri)
        {
            bool retValue = false;
            if (string.IsNullOrEmpty(calledPartyUri))
            {
                // Thrown outside the try, so it reaches InvokeTelephonyMethod, which logs it and
                // tries the next provider.
                throw new ArgumentNullException("calledPartyUri");
            }

            try
            {
                // Example: "5551234" becomes "tel:5551234"; text that already starts with tel: is
                // kept as is.
                string makeCallUri = calledPartyUri.StartsWith(UriPrefix) ? calledPartyUri : string.Concat(UriPrefix, calledPartyUri);
                logger.Debug("RemoteEndpointProvider.MakeCall:"+ makeCallUri);
                thirdpartycalls_response resp = aieCallRequestHandler.MakeCall(makeCallUri);
                // Success needs all three: a response, a Success result and a call identifier.
                if (resp == null || resp.result != TPC_ResultType.Success || resp.callID == null)
                {
                    logger.Error("MakeAieCall failure to setup call: " + GetAieErrorMessage(resp));
                }
                else
                {   retValue = true;    } // success
            }
            catch (Exception ex)
            {   logger.Error("MakeAieCall failure.", ex);   }
            return retValue;
        }

        public bool JoinConference(string conferenceUri, string passcode)
        {
            bool retValue = false;
            if (string.IsNullOrEmpty(conferenceUri))
            {   throw new ArgumentNullException("conferenceUri"); }

            // The passcode arrives already normalised by Dispatcher, but without PhoneProvider's
            // character filter, so pause letters reach PlayPasscode.
            if (string.IsNullOrEmpty(passcode))
            {   throw new ArgumentNullException("passcode"); }

            try
            {
                string makeCallUri = conferenceUri.StartsWith(UriPrefix) ? conferenceUri : string.Concat(UriPrefix, conferenceUri);
                logger.Debug("RemoteEndpointProvider.JoinConference:" + makeCallUri+","+passcode);
                thirdpartycalls_response resp = aieCallRequestHandler.MakeCall(makeCallUri);
                if (resp != null && resp.result == TPC_ResultType.Success && !string.IsNullOrEmpty(resp.callID))
                {
                    // Blocks until the call connects or monitoring ends; the result then depends
                    // only on passcode playback.
                    if (MonitorForCallAnswer(resp.callID))
                    {
                        retValue = PlayPasscode(resp.callID, passcode);
                    }
                }
                else
                {
                    logger.Error("MakeAieConferenceCall failure to setup call: "+ GetAieErrorMessage(resp));
                }
            }
            catch (Exception ex)
            {
                logger.Error("MakeAieConferenceCall failure", ex);
            }
            return retValue;
        }

        /// <summary>
        /// Polls every two seconds and checks only the first outgoing call. It returns true only on
        /// CallConnected. It keeps polling for as long as the status stays CallInitial. Any other status or
        /// a failed lookup ends it with false.
        /// </summary>
        private bool MonitorForCallAnswer(string callId)
        {
            bool retValue = false;

            thirdpartycalls_response resp;
            TPC_StatusType callStatus;
            while (true)
            {
                // The sleep comes before each check, so the first status read happens two seconds
                // after the call is placed.
                Thread.Sleep(PollingInterval);
                resp = aieCallRequestHandler.GetCallInfo(callId);
                if (resp != null && resp.result == TPC_ResultType.Success &&
                    resp.outgoingCalls != null && resp.outgoingCalls.Length > 0)
                {
                    // Only the first outgoing call in the response is examined.
                    callStatus = resp.outgoingCalls[0].call.callStatusEnum;
                    if (callStatus == TPC_StatusType.CallConnected)
                    {
                        retValue = true;
                        break;
                    }
                    else if (callStatus == TPC_StatusType.CallInitial)
                    {
                        continue;
                    }
                    else
                    {
                        logger.Error("MonitorForCallAnswer unexpected call status:"+callStatus.ToString());
                        break;
                    }
                }
                else
                {
                    logger.Error("MonitorForAnswer failure to obtain call information:"+GetAieErrorMessage(resp));
                    break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Example "pp1234p56": two pauses give a 4-second wait, then "1234" is sent and 2 000 ms
        /// waited; one pause gives 2 seconds, then "56" is sent and 1 000 ms waited. Trailing
        /// pauses with no digits after them cause no wait. The first rejected group returns false.
        /// </summary>
        private bool PlayPasscode(string callId, string passcode)
        {
            logger.Debug(string.Format("PlayPasscode: passcode {0}", passcode));
            int ix = 0;
            while (ix < passcode.Length)
            {
                int pauseCount;
                string dtmfDigits = string.Empty;

		        pauseCount = 0;
                // Counts a run of consecutive pause letters.
                for (; (ix < passcode.Length) && passcode.Substring(ix, 1).Equals(DtmfPauseIndicator); ix++)
                {
                    pauseCount++;
                }

                string nextChar = string.Empty;
                // Collects characters up to the next pause letter or the end of the passcode.
                while ((ix < passcode.Length) && !(nextChar = passcode.Substring(ix,1)).Equals(DtmfPauseIndicator))
                {
                    dtmfDigits += nextChar;
                    ix++;
		        }
                if (!string.IsNullOrEmpty(dtmfDigits))
                {
                    if (pauseCount > 0)
                    {
                        logger.Debug(string.Format("PlayPasscode: pausing for {0} seconds.", pauseCount * 2));
                        Thread.Sleep((pauseCount * 2) * 1000);
                    }

                    logger.Debug(string.Format("PlayPasscode: playing {0}", dtmfDigits));
                    thirdpartycalls_response resp = aieCallRequestHandler.GenerateDTMF(callId, dtmfDigits);
                    if (resp == null || resp.result != TPC_ResultType.Success)
                    {
                        logger.Error("PlayPasscode failure to play dtmf:"+GetAieErrorMessage(resp));
                        return false;
                    }
                    // Waits for the tones just sent to finish before the next group.
                    Thread.Sleep(dtmfDigits.Length*DtmfInterval);
                }
            }

            return true;
        }

        #endregion

        #region private methods...
        /// <summary>
        /// A failure text is used only for a non-null Failed result with a message. Every other
        /// case, including a null response, gives "&lt;no message&gt;".
        /// </summary>
        private static string GetAieErrorMessage(thirdpartycalls_response resp)
        {
            string retValue = "<no message>";

            if (resp != null && resp.result == TPC_ResultType.Failed && !string.IsNullOrEmpty(resp.errorMsg))
            {
                retValue = resp.errorMsg;
            }

            return retValue;
        }

        #endregion
    }
}
