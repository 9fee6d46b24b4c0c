/*
 * Base for the service handlers. It stores the host address that subclasses send their requests
 * to, deserialises XML reply text into typed responses, and turns the body of a failed web request
 * into reply text. When that body is not already service XML, HandleAieErrorResponse builds a
 * Failed reply named after the response type, so callers can read it with ResponseFromXML like any
 * other reply. The logger is static and shared by every handler instance.
 */
using System;
using System.Linq;

namespace VALTETIA.CommsAIE
{
    public abstract class AIEHandlerMain
    {
        /// <summary>
        /// GetCurrentMethod runs in the static initialiser, so the logger is named after
        /// AIEHandlerMain itself and not after the subclass.
        /// </summary>
        protected static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// {0} is the root element name and {1} the error text; result is Failed, so deserialising
        /// this text yields a failure.
        /// </summary>
        protected const string AIEDownResponseXMLFormat = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?><{0}><result>Failed</result><errorMsg>{1}</errorMsg></{0}>";

        /// <summary>
        /// Used as plain substring markers to tell whether an error body is already service XML, so
        /// they match only this exact spelling with no spaces inside the tags.
        /// </summary>
        protected const string ResultTagSuccessValue = "<result>Success</result>";
        protected const string ResultTagFailedValue = "<result>Failed</result>";

        protected string HostAddress { get; private set; }
        
        public AIEHandlerMain(string szAddress)
        {
            HostAddress = szAddress;
        }

        /// <summary>
        /// Returns resp unchanged when szXML is null, empty or cannot be deserialised. Callers pass
        /// a new object; devices_response and thirdpartycalls_response preset result to Failed, so
        /// a missing or broken reply reads as a failure (presence_response presets Success).
        /// </summary>
        protected T ResponseFromXML<T>(T resp, string szXML)
        {
            T response = resp;

            if (szXML != null && szXML.Length > 0)
            {
                // The serializer uses the runtime type of resp, so resp must not be null when
                // szXML has text; GetType runs outside the try and would throw.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(resp.GetType());

                try
                {
                    System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                    // With DTDs prohibited and no resolver, a reply that contains a DOCTYPE fails
                    // to read, and that failure is caught below.
                    settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    response = (T)serializer.Deserialize(System.Xml.XmlReader.Create(new System.IO.StringReader(szXML), settings));
                }
                catch (InvalidOperationException pX)
                {
                    // Both handlers only log, so the caller gets back the resp it passed in.
                    logger.Warn("ResponseFromXML: Failed to deserialise XML response '" + szXML + "'.", pX);
                }
                catch (Exception pX)
                {
                    logger.Warn("ResponseFromXML: Unexpected exception when attempting to deserialise XML response '" + szXML + "'.", pX);
                }
            }

            return response;
        }

        public string HandleAieErrorResponse(System.Net.WebException wex, string responseType)
        {
            string errorData = string.Empty;
            // Response is null when no reply came back from the server; the method then returns an
            // empty string.
            System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)wex.Response;
            if (webResponse != null)
            {
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(webResponse.GetResponseStream()))
                {
                    if (streamReader != null)
                    {
                        // An empty body is returned as it is, without building a Failed reply.
                        errorData = streamReader.ReadToEnd();

                        if (!String.IsNullOrEmpty(errorData)
                            && !errorData.Contains(ResultTagSuccessValue)
                            && !errorData.Contains(ResultTagFailedValue))
                        {
                            logger.Debug("HandleAieErrorResponse RESPONSE was not an AIE XML based message, building an AIE is Down message.");
                            logger.Debug("HandleAieErrorResponse actual RESPONSE was: " + errorData);
                            
                            // Just want to strip out the namespace for the responseType
                            int dotIndex = responseType.LastIndexOf('.');
                            // Keeps a type name that has no dot, or only a leading dot, as it is.
                            // Example: "VALTETIA.CommsAIE.devices_response" becomes
                            // "devices_response".
                            if (dotIndex > 0)
                            {
                                responseType = responseType.Substring(dotIndex + 1);
                            }

                            // Example: "VALTETIA.CommsAIE.devices_response" gives
                            // "<devices_response><result>Failed</result><errorMsg>…</errorMsg></devices_response>",
                            // with the error text taken from the language resources.
                            errorData = string.Format(AIEDownResponseXMLFormat, responseType, VALTETIA.Languages.Properties.Resources.errorAIEDown);
                        }

                        // Logged whether or not the body was replaced.
                        logger.Debug("HandleAieErrorResponse RESPONSE: " + errorData);
                    }
                }
            }
            return errorData;
        }
    }
}
