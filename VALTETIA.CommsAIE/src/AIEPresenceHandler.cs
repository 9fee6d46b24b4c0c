/*
 * Fetches presence data with GETs, either on the bare presence path or on that path followed by a
 * slash and a presentity ID. It returns either the raw XML or a presence_response filled from it
 * by the base class's ResponseFromXML.
 */
namespace VALTETIA.CommsAIE {
    using VALTETIA.Common;

    public class AIEPresenceHandler : AIEHandlerMain {
        public AIEPresenceHandler(string szAddress) : base(szAddress) {
        }

        private const string PRESENCE_URL = "/presence/v1";

        /// <summary>
        /// Every read of this property sends a new GET; nothing is cached between reads.
        /// </summary>
        public presence_response Presence {
            get {
                return ResponseFromXML(new presence_response(), PresenceXML);
            }
        }

        public string PresenceXML {
            get {
                return NetworkUtil.SendHttpGet(HostAddress, PRESENCE_URL);
            }
        }

        public presence_response GetPresence(string szPresentityID) {
            return ResponseFromXML(new presence_response(), GetPresenceXML(szPresentityID));
        }

        public string GetPresenceXML(string szPresentityID) {
            return NetworkUtil.SendHttpGet(HostAddress, PRESENCE_URL + "/" + szPresentityID);
        }
    }
}
