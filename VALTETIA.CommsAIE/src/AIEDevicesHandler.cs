/*
 * Sends device requests to the handler's host address. The device list is fetched with a GET and
 * parsed into a devices_response. Call forwarding is set with an XML POST and cleared with a
 * DELETE on the same path. A device is made primary for phone or video with another XML POST. Each
 * call is one synchronous request through NetworkUtil, and no state is kept between calls.
 */
namespace VALTETIA.CommsAIE {
    using VALTETIA.Common;
    using System.Security;
    using System.Text;

    public class AIEDevicesHandler : AIEHandlerMain {
        public AIEDevicesHandler(string szAddress) : base(szAddress) {
        }

        // Devices Snippets
        private const string DEVICES_URL = "/devices/v1";
        private const string CALL_FORWARD_URL = "/devices/v1/forward";
        private const string MAKE_PRIMARY_URL = "/devices/v1/primary";
        private const string DEVICE_TYPE_PHONE = "phone";
        private const string DEVICE_TYPE_VIDEO = "video";
        /// <summary>
        /// Fetches the raw XML through GetDeviceListXML and fills a new devices_response from it
        /// with the base class's ResponseFromXML.
        /// </summary>
        public devices_response GetDeviceList() {
            return ResponseFromXML(new devices_response(), GetDeviceListXML());
        }

        public string GetDeviceListXML() {
            return NetworkUtil.SendHttpGet(HostAddress, DEVICES_URL);
        }

        /// <summary>
        /// Uses the same path as SetCallForward; only the DELETE verb tells the server to clear
        /// forwarding rather than set it.
        /// </summary>
        public void cancelCallForward() {
            NetworkUtil.SendHttpDelete(HostAddress, CALL_FORWARD_URL);
        }

        public void SetCallForward(string szNumber) {
            StringBuilder buf = new StringBuilder();
            // The number is escaped for XML, so the server reads it as given.
            buf.Append("<call_fwd_request><forwardToNumber>");
            buf.Append(SecurityElement.Escape(szNumber));
            buf.Append("</forwardToNumber></call_fwd_request>");
            // The empty content type makes NetworkUtil fall back to application/xml.
            NetworkUtil.SendHttpPost(HostAddress, CALL_FORWARD_URL, buf.ToString(), string.Empty);
        }

        public void MakePrimary(string szDeviceID) {
            MakePrimary(szDeviceID, DEVICE_TYPE_PHONE);
        }

        public void MakeVideoPrimary(string szDeviceID) {
            MakePrimary(szDeviceID, DEVICE_TYPE_VIDEO);
        }

        /// <summary>
        /// Both wrappers above build their body here; for example, ID 42 with "phone" gives
        /// &lt;make_primary_request&gt;&lt;contactID&gt;42&lt;/contactID&gt;&lt;deviceType&gt;phone&lt;/deviceType&gt;&lt;/make_primary_request&gt;.
        /// </summary>
        public void MakePrimary(string szDeviceID, string szDeviceType) {
            StringBuilder buf = new StringBuilder();
            buf.Append("<make_primary_request><contactID>");
            buf.Append(SecurityElement.Escape(szDeviceID));
            buf.Append("</contactID><deviceType>");
            buf.Append(szDeviceType);
            buf.Append("</deviceType></make_primary_request>");
            NetworkUtil.SendHttpPost(HostAddress, MAKE_PRIMARY_URL, buf.ToString(), string.Empty);
        }
    }
}
