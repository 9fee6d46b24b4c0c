/*
 * Wraps HttpWebRequest for the AIE handlers. Every request is built by CreateWebRequest with
 * shared no-cache headers, the UI language, pre-authentication with the shared credentials and an
 * optional proxy bypass. It is then sent as GET, POST, PUT, PATCH or DELETE, and the response body
 * is read as a string. The address-plus-extension overloads only concatenate and delegate. The
 * plain SendHttpGet, SendHttpDelete, SendHttpPost and SendHttpPut let WebException reach the
 * caller, while the overloads with an out status code return the error reply's status and body
 * instead. SendLongPollGet reports every outcome in a LongPollResult.
 */
namespace VALTETIA.CommsAIE {
    using log4net;
    using System;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using VALTETIA.Common;
    using VALTETIA.Languages;

    /// <summary>
    /// NetworkUtil contains the functions the applet
    /// uses to connect to the remote system (AIE).
    /// 
    /// It can send a POST or GET http request and 
    /// return the response
    /// </summary>
    public static class NetworkUtil {

        /// <summary>
        /// Outcome of one long poll: the body (null when nothing was read), the etag header of a
        /// successful reply, and the status code. Fields that are never set keep their defaults;
        /// for example, etag stays null after a failure.
        /// </summary>
        public struct LongPollResult
        {
            public string response;
            public string etag;
            public HttpStatusCode httpStatusCode;
            public LongPollResult(string szResponse, string szEtag, HttpStatusCode statuscode)
            {
                response = szResponse;
                etag = szEtag;
                httpStatusCode = statuscode;
            }
        };

        #region Web Request

        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private const string XML_CONTENT_TYPE_VALUE = "application/xml";
        /// <summary>
        /// Used whenever SendLongPollGet is given a timeout of zero or less.
        /// </summary>
        private const int LONG_POLL_DEFAULT_TIMEOUT = 60000; // ms

        /// <summary>
        /// Starts as the process's default credentials and is shared by every request created
        /// afterwards.
        /// </summary>
        private static ICredentials creds = CredentialCache.DefaultCredentials;

        public static ICredentials Credentials
        {
            // A null assignment is ignored, so requests keep the previous credentials and the
            // getter never returns null.
            set
            {
                if (value != null)
                {
                    NetworkUtil.creds = value;
                }
            }
            get
            {
                return NetworkUtil.creds;
            }
        }

        // Issues a long poll GET request with the given etag; the response is only read when a new etag is returned.
        public static LongPollResult SendLongPollGet(string szURL, string szEtag, int nTimeout = 0)
        {
            // Starts from default field values, so each path below sets only what it learns.
            LongPollResult result = new LongPollResult();

            HttpWebRequest request = CreateWebRequest(szURL, "GET");
            // Sends the last seen etag so the server can answer 304 Not Modified when nothing has
            // changed; HttpWebRequest reports that 304 as a WebException, which is handled below.
            request.Headers.Add("If-None-Match", szEtag);
            // For example, nTimeout 0 or -5 gives 60000 ms, and 5000 gives 5000 ms.
            request.Timeout = nTimeout > 0 ? nTimeout : LONG_POLL_DEFAULT_TIMEOUT;

            try
            {
                // Blocks until the server replies or the timeout passes; a timeout surfaces as a
                // WebException with no response.
                using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
                {
                    result.httpStatusCode = httpWebResponse.StatusCode;
                    result.etag = httpWebResponse.GetResponseHeader("etag");

                    if (!String.IsNullOrEmpty(result.etag))
                    {
                        using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {
                            if (reader != null)
                            {
                                result.response = reader.ReadToEnd();
                                logger.Debug("sendLongPollGet: " + result.response);
                            }
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                if (wex.Response != null)
                {
                    // Disposes the error response after its status has been read.
                    using (wex.Response)
                    {
                        result.httpStatusCode = ((HttpWebResponse)wex.Response).StatusCode;

                        // A 304 means nothing has changed since the sent etag, so the status is
                        // kept, response stays null and nothing is logged. Any other error status
                        // puts the exception message, not the body, into response.
                        if (result.httpStatusCode != HttpStatusCode.NotModified)
                        {
                            result.response = wex.Message;
                            logger.Warn("Long Poll GET to '" + szURL + "' failed with web exception '" + wex.Message + "'");
                        }
                    }
                }
                else
                {
                    // With no reply at all, such as on a timeout or a connection failure, the
                    // status becomes InternalServerError and response stays null.
                    result.httpStatusCode = HttpStatusCode.InternalServerError;
                    logger.Warn("Long Poll GET to '" + szURL + "' failed with web exception '" + wex.Message + "', and no response was set.");
                }
            }
            catch (Exception ex)
            {
                // Any other exception maps to the same InternalServerError result.
                result.httpStatusCode = HttpStatusCode.InternalServerError;
                logger.Warn("Long Poll GET to '" + szURL + "' failed with exception '" + ex.Message + "'");
            }

            return result;
        }

        public static string SendHttpGet(string szAddress, string szExtension)
        {
            return SendHttpGet(CreateUrl(szAddress, szExtension));
        }

        /// <summary>
        /// GetResponse is not wrapped, so an error status or a transport failure throws
        /// WebException to the caller; a successful reply's body is returned.
        /// </summary>
        public static string SendHttpGet(string szURL)
        {
            string szGetData = null;
            HttpWebRequest request = CreateWebRequest(szURL, "GET");

            logger.Debug("sendHttpGet REQUEST: " + szURL);

            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
                if (reader != null)
                {
                    szGetData = reader.ReadToEnd();
                    logger.Debug("sendHttpGet RESPONSE: " + szGetData);
                }
            return szGetData;
        }

        /// <summary>
        /// Unlike the overload above, this one does not throw: an error reply's status and body are
        /// returned. When no response exists at all, statusCode stays OK and the result is null.
        /// </summary>
        public static string SendHttpGet(string szURL, string[] headers, string szContentType, out HttpStatusCode statusCode)
        {
            string szGetData = null;
            statusCode = HttpStatusCode.OK;
            HttpWebRequest request = CreateWebRequest(szURL, "GET");

            if (headers != null)
            {
                foreach (string h in headers)
                {
                    // Each entry must be a whole "Name: value" line, the form
                    // WebHeaderCollection.Add(string) parses.
                    request.Headers.Add(h);
                }
            }

            request.ContentType = String.IsNullOrEmpty(szContentType) ? XML_CONTENT_TYPE_VALUE : szContentType;

            logger.Debug("sendHttpGet REQUEST: " + szURL);

            HttpWebResponse httpWebResponse;
            try
            {
                httpWebResponse = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                // A protocol error carries the server's reply, which is then read just like a
                // success; other failures leave the variable null.
                httpWebResponse = ex.Response as HttpWebResponse;
            }
            // A using on a null variable simply skips disposal, which keeps the no-response path
            // from throwing here.
            using (httpWebResponse)
            using (StreamReader reader = httpWebResponse != null ? new StreamReader(httpWebResponse.GetResponseStream()) : null)
            {
                if (httpWebResponse != null)
                {
                    statusCode = httpWebResponse.StatusCode;
                }
                if (reader != null)
                {
                    szGetData = reader.ReadToEnd();
                    logger.Debug("sendHttpGet RESPONSE: " + szGetData);
                }
            }
            return szGetData;
        }

        public static string SendHttpDelete(string szAddress, string szExtension)
        {
            return SendHttpDelete(CreateUrl(szAddress, szExtension));
        }

        /// <summary>
        /// Same flow as the plain SendHttpGet but with the DELETE verb; errors throw to the caller.
        /// </summary>
        public static string SendHttpDelete(string szURL)
        {
            string szGetData = null;
            HttpWebRequest request = CreateWebRequest(szURL, "DELETE");

            logger.Debug("sendHttpDelete REQUEST: " + szURL);

            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
                if (reader != null)
                {
                    szGetData = reader.ReadToEnd();
                    logger.Debug("sendHttpDelete RESPONSE: " + szGetData);
                }

            return szGetData;
        }

        public static string SendHttpPost(string szAddress, string szExtension, string szPostData, string szContentType)
        {
            return SendHttpPost(CreateUrl(szAddress, szExtension), szPostData, szContentType);
        }
        //
        // we can change the Content_Type default value
        //
        public static string SendHttpPost(string szURL, string szPostData, string szContentType = XML_CONTENT_TYPE_VALUE)
        {
            string szGetData = null;
            HttpWebRequest request = CreateWebRequest(szURL, "POST");
            // A null or empty szContentType, including the string.Empty that the device handler
            // passes, becomes application/xml.
            request.ContentType = String.IsNullOrEmpty(szContentType) ? XML_CONTENT_TYPE_VALUE : szContentType;

            logger.Debug("sendHttpPost REQUEST: " + szURL + " DATA: " + szPostData);

            // Encode the request using UTF-8
            byte[] byteArray = Encoding.UTF8.GetBytes(szPostData);
            // ContentLength must be the UTF-8 byte count, not the character count; for example,
            // "é" counts as 2 bytes. szPostData must not be null, because Encoding.UTF8.GetBytes
            // throws on null.
            request.ContentLength = byteArray.Length;
            // The using closes the request stream before GetResponse is called, which
            // HttpWebRequest needs in order to finish sending the body.
            using (Stream dataStream = request.GetRequestStream())
                dataStream.Write(byteArray, 0, byteArray.Length);


            // There is no catch here, so an error status throws WebException to the caller.
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                szGetData = reader.ReadToEnd();
                logger.Debug("sendHttpPOST RESPONSE: " + szGetData);
            }

            return szGetData;
        }

        //
        // we can change the Content_Type default value
        //
        public static string SendHttpPost(string szURL, string szPostData, out HttpStatusCode statusCode, string[] headers, string szContentType = XML_CONTENT_TYPE_VALUE)
        {
            // Combines the header, content-type and error handling of the status-reporting
            // SendHttpGet with the UTF-8 body writing of the plain POST.
            string szGetData = null;
            statusCode = HttpStatusCode.OK;
            HttpWebRequest request = CreateWebRequest(szURL, "POST");

            if (headers != null && headers.Length > 0)
            {
                foreach (string h in headers)
                {
                    request.Headers.Add(h);
                }
            }

            request.ContentType = String.IsNullOrEmpty(szContentType) ? XML_CONTENT_TYPE_VALUE : szContentType;

            logger.Debug("sendHttpPost REQUEST: " + szURL + " DATA: " + szPostData);

            // Encode the request using UTF-8
            byte[] byteArray = Encoding.UTF8.GetBytes(szPostData);
            request.ContentLength = byteArray.Length;
            using (Stream dataStream = request.GetRequestStream())
                dataStream.Write(byteArray, 0, byteArray.Length);

            HttpWebResponse httpWebResponse;
            try
            {
                httpWebResponse = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                httpWebResponse = ex.Response as HttpWebResponse;
            }
            using (httpWebResponse)
            using (StreamReader reader = httpWebResponse != null ? new StreamReader(httpWebResponse.GetResponseStream()) : null)
            {
                if (httpWebResponse != null)
                {
                    statusCode = httpWebResponse.StatusCode;
                }
                if (reader != null)
                {
                    szGetData = reader.ReadToEnd();
                    logger.Debug("sendHttpPOST RESPONSE: " + szGetData);
                }
            }

            return szGetData;
        }

        // we can change the Content_Type default value
        public static string SendHttpPatch(string szUrl, string szPatchData, out HttpStatusCode statusCode, string[] headers, string szContentType = XML_CONTENT_TYPE_VALUE)
        {
            // Identical to the status-reporting SendHttpPost except for the PATCH verb and the log
            // text.
            string szGetData = null;
            statusCode = HttpStatusCode.OK;
            HttpWebRequest request = CreateWebRequest(szUrl, "PATCH");

            if (headers != null && headers.Length > 0)
            {
                foreach (string h in headers)
                {
                    request.Headers.Add(h);
                }
            }

            request.ContentType = String.IsNullOrEmpty(szContentType) ? XML_CONTENT_TYPE_VALUE : szContentType;

            logger.Debug("sendHttpPatch REQUEST: " + szUrl + " DATA: " + szPatchData);

            // Encode the request using UTF-8
            byte[] byteArray = Encoding.UTF8.GetBytes(szPatchData);
            request.ContentLength = byteArray.Length;
            using (Stream dataStream = request.GetRequestStream())
                dataStream.Write(byteArray, 0, byteArray.Length);

            HttpWebResponse httpWebResponse;
            try
            {
                httpWebResponse = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                httpWebResponse = ex.Response as HttpWebResponse;
            }
            using (httpWebResponse)
            using (StreamReader reader = httpWebResponse != null ? new StreamReader(httpWebResponse.GetResponseStream()) : null)
            {
                if (httpWebResponse != null)
                {
                    statusCode = httpWebResponse.StatusCode;
                }
                if (reader != null)
                {
                    szGetData = reader.ReadToEnd();
                    logger.Debug("sendHttpPATCH RESPONSE: " + szGetData);
                }
            }

            return szGetData;
        }

        public static string SendHttpPut(string szAddress, string szExtension, string szPutData)
        {
            return SendHttpPut(CreateUrl(szAddress, szExtension), szPutData);
        }

        public static string SendHttpPut(string szURL, string szPutData)
        {
            string szGetData = null;
            HttpWebRequest request = CreateWebRequest(szURL, "PUT");
            // The content type is fixed to application/xml; this method has no parameter to change
            // it.
            request.ContentType = XML_CONTENT_TYPE_VALUE;

            logger.Debug("sendHttpPut REQUEST: " + szURL + " DATA: " + szPutData);

            // Encode the request using UTF-8
            byte[] byteArray = Encoding.UTF8.GetBytes(szPutData);
            request.ContentLength = byteArray.Length;
            using (var dataStream = request.GetRequestStream())
                dataStream.Write(byteArray, 0, byteArray.Length);

            // Errors throw to the caller, as in the plain POST.
            using (HttpWebResponse httpWebResponse = request.GetResponse() as HttpWebResponse)
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                szGetData = reader.ReadToEnd();
                logger.Debug("sendHttpPUT RESPONSE: " + szGetData);
            }

            return szGetData;
        }

        /// <summary>
        /// Plain concatenation with no separator handling, so the address should not end in a slash
        /// when the extension starts with one, as "/devices/v1" does.
        /// </summary>
        private static string CreateUrl(string szAddress, string szExtension)
        {
            return szAddress + szExtension;
        }

        private static HttpWebRequest CreateWebRequest(string url, string method)
        {
            // The as-cast yields null when the URL's scheme does not produce an HttpWebRequest;
            // the setup is then skipped and null is returned.
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            if (httpWebRequest != null)
            {
                httpWebRequest.Method = method;
                // The culture name is read again for every request, so each request carries the
                // language in effect when it is built.
                httpWebRequest.Headers.Add("Accept-Language", LangUtils.CurrentUICulture.Name);
                httpWebRequest.Headers.Add("Cache-Control", "no-store, no-cache, must-revalidate");
                // This second Add appends to the first Cache-Control value rather than replacing
                // it, so the header carries both lists joined by a comma.
                httpWebRequest.Headers.Add("Cache-Control", "post-check=0, pre-check=0");
                httpWebRequest.Headers.Add("Pragma", "no-cache");
                // After the first successful authentication, later requests to the same URI send
                // credentials without waiting for a 401 challenge.
                httpWebRequest.PreAuthenticate = true;
                // The credentials are read at creation, so changing Credentials affects only
                // requests created afterwards.
                httpWebRequest.Credentials = Credentials;

                if (ProxyBypass.BypassProxy(url))
                {
                    logger.Debug(url + " : by passing proxy.");
                    // An empty WebProxy has no address, so the request connects directly instead
                    // of going through the default proxy.
                    httpWebRequest.Proxy = new WebProxy();
                }
            }
            return httpWebRequest;
        }
        #endregion
    }
}
