/*
 * Controls third-party calls over HTTP. A call is started with a POST, DTMF is sent with a PUT,
 * one call or all calls are read with a GET, and a call is ended with a DELETE. All requests use
 * one base path, and requests for a single call add its id to that path. Each action has a typed
 * method that passes the matching XML method's reply, together with a new
 * thirdpartycalls_response, to ResponseFromXML. Because that response starts with result set to
 * Failed, an empty or unreadable reply reads as a failed request.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;

namespace VALTETIA.CommsAIE
{
    public class AIETPCHandler : AIEHandlerMain
    {
        /// <summary>
        /// Requests for a single call add "/" and the call id, for example "/thirdpartycall/v1/42".
        /// </summary>
        private const string TPC_URL = "/thirdpartycall/v1";
        /// <summary>
        /// CalleeTypeFromCalleeNumber lowercases the party before comparing, so "ACE:" and "Ace:"
        /// also match.
        /// </summary>
        private const string CALLEE_PREFIX_ACE = "ace:";        // Ace user's can be prefixed with 'ace:'
        /// <summary>
        /// The callType sent for any party that lacks the prefix.
        /// </summary>
        private const string CALLEE_TYPE_TEL = "phonecall";
        private const string CALLEE_TYPE_ACE = "phonecalltousername";

        public AIETPCHandler(string szAddress)
            : base(szAddress)
        {
        }

        public thirdpartycalls_response MakeCall(string szCalledParty)
        {
            return ResponseFromXML(new thirdpartycalls_response(), MakeCallXML(szCalledParty));
        }
        /// <summary>
        /// This overload also names the calling party, and the body then carries a callingParty
        /// element.
        /// </summary>
        public thirdpartycalls_response MakeCall(string szCallingParty, string szCalledParty)
        {
            return ResponseFromXML(new thirdpartycalls_response(), MakeCallXML(szCallingParty, szCalledParty));
        }
        /// <summary>
        /// The party values are escaped for XML, so the server reads them as given. The callType
        /// sent with each party comes from its "ace:" prefix.
        /// </summary>
        public string MakeCallXML(string szCalledParty)
        {
            StringBuilder requestXML = new StringBuilder();
            // The one-party body has no callingParty element, only the called party and its
            // callType.
            requestXML.Append("<thirdpartycalls_request><calledParty>");
            requestXML.Append(SecurityElement.Escape(szCalledParty));
            requestXML.Append("</calledParty><callType>");
            requestXML.Append(CalleeTypeFromCalleeNumber(szCalledParty));
            requestXML.Append("</callType></thirdpartycalls_request>");
            return NetworkUtil.SendHttpPost(HostAddress, TPC_URL, requestXML.ToString(), string.Empty);
        }
        public string MakeCallXML(string szCallingParty, string szCalledParty)
        {
            StringBuilder requestXML = new StringBuilder();
            // Each party is followed by its own callType, so the body holds two callType elements,
            // calling party first. Example: ("ace:user1", "01234") sends phonecalltousername and
            // then phonecall.
            requestXML.Append("<thirdpartycalls_request><callingParty>");
            requestXML.Append(SecurityElement.Escape(szCallingParty));
            requestXML.Append("</callingParty><callType>");
            requestXML.Append(CalleeTypeFromCalleeNumber(szCallingParty));
            requestXML.Append("</callType><calledParty>");
            requestXML.Append(SecurityElement.Escape(szCalledParty));
            requestXML.Append("</calledParty><callType>");
            requestXML.Append(CalleeTypeFromCalleeNumber(szCalledParty));
            requestXML.Append("</callType></thirdpartycalls_request>");

            return NetworkUtil.SendHttpPost(HostAddress, TPC_URL, requestXML.ToString(), string.Empty);
        }


        public thirdpartycalls_response GenerateDTMF(string szCallId, string szDTMF)
        {
            // The call id goes in the URL path and not in the body.
            return ResponseFromXML(new thirdpartycalls_response(), GenerateDtmfXML(szCallId, szDTMF));
        }
        public thirdpartycalls_response GenerateDTMF(string szCallId, string szCallingParty, string szDTMF)
        {
            return ResponseFromXML(new thirdpartycalls_response(), GenerateDtmfXML(szCallId, szCallingParty, szDTMF));
        }
        public string GenerateDtmfXML(string szCallId, string szCallingParty, string szDTMF)
        {
            StringBuilder requestXML = new StringBuilder();
            // Unlike MakeCallXML, this body names the calling party without a callType.
            requestXML.Append("<dtmf_request><callingParty>");
            requestXML.Append(SecurityElement.Escape(szCallingParty));
            requestXML.Append("</callingParty><dtmf>");
            requestXML.Append(SecurityElement.Escape(szDTMF));
            requestXML.Append("</dtmf></dtmf_request>");
            // The call id becomes the last path segment just as passed in.
            return NetworkUtil.SendHttpPut(HostAddress, TPC_URL + "/" + szCallId, requestXML.ToString());
        }
        public string GenerateDtmfXML(string szCallId, string szDTMF)
        {
            StringBuilder requestXML = new StringBuilder();
            requestXML.Append("<dtmf_request><dtmf>");
            requestXML.Append(SecurityElement.Escape(szDTMF));
            requestXML.Append("</dtmf></dtmf_request>");
            return NetworkUtil.SendHttpPut(HostAddress, TPC_URL + "/" + szCallId, requestXML.ToString());
        }


        public thirdpartycalls_response GetCallInfo(string szCallId)
        {
            return ResponseFromXML(new thirdpartycalls_response(), GetCallInfoXML(szCallId));
        }
        public string GetCallInfoXML(string szCallId)
        {
            // Reads one call by issuing a GET on its own path.
            return NetworkUtil.SendHttpGet(HostAddress, TPC_URL + "/" + szCallId);
        }


        public thirdpartycalls_response Calls
        {
            // Each read of this property makes a new network request; nothing is cached.
            get { return ResponseFromXML(new thirdpartycalls_response(), CallsXML); }
        }
        public string CallsXML
        {
            // A GET on the base path with no call id, so it covers every call.
            get { return NetworkUtil.SendHttpGet(HostAddress, TPC_URL); }
        }


        public thirdpartycalls_response EndCall(string szCallId)
        {
            return ResponseFromXML(new thirdpartycalls_response(), EndCallXML(szCallId));
        }
        public string EndCallXML(string szCallId)
        {
            // Ends a call by issuing a DELETE on its own path.
            return NetworkUtil.SendHttpDelete(HostAddress, TPC_URL + "/" + szCallId);
        }

        private string CalleeTypeFromCalleeNumber(string szNumberToCall)
        {
            // Every party without the prefix defaults to a phone call.
            string szCalleeType = CALLEE_TYPE_TEL;
            // A null party throws here, before any request is sent. Example: "ACE:user1" becomes
            // "ace:user1", which gives phonecalltousername.
            if (szNumberToCall.ToLower().StartsWith(CALLEE_PREFIX_ACE))
            {
                szCalleeType = CALLEE_TYPE_ACE;
            }
            return szCalleeType;
        }
    }
}
