/*
 * Runs a connectivity test: SendEcho sends an HTTPS GET to the configured domain and test path and
 * reads the body as UTF-8 text. The proxy comes from the configuration or, when none is set, from
 * the system settings through GetDefaultProxy. Results are int codes, with the body or the HTTP
 * error response passed out.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using Gateway.Log;
using Configuration;

namespace NormeTo
{
    class Communication : IDisposable
    {
        /// <summary>
        /// SendEcho returns SUCCESS, ERROR_WEB_PROTOCOL or ERROR_FATAL.
        /// </summary>
        public static readonly int SUCCESS = 0;
        public static readonly int ERROR_PARAM = -1;
        public static readonly int ERROR_BEFORE_INIT = -2;

        public static readonly int ERROR_FATAL = -100;

        public static readonly int ERROR_NO_RESPONSE = -10;
        public static readonly int ERROR_INVALID_DATA = -11;
        public static readonly int ERROR_WEB_PROTOCOL = -12;

        public static readonly int ERROR_CONNECT_FAILURE = -13;

        private readonly CommunicationConfig _communiationConfig = new CommunicationConfig();

        public Communication(CommunicationConfig commConfig)
        {
            _communiationConfig.Copy(commConfig);
        }

        public void Dispose() { }

        public int SendEcho(out string response, out HttpWebResponse errorWebResponse)
        {
            response = null;
            errorWebResponse = null;
            string fullurl = "https://" + _communiationConfig.Domain + _communiationConfig.CommTestURL;

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(fullurl);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.ContentLength = 0;
            // The timeout is in milliseconds and limits the wait inside GetResponse.
            httpWebRequest.Timeout = _communiationConfig.CommTimeout;
            httpWebRequest.Method = "GET";

            string ProxyUserName = _communiationConfig.ProxySettings.UserName;
            string ProxyPassword = _communiationConfig.ProxySettings.Password;
            string ProxyUrl = _communiationConfig.ProxySettings.Address;


            System.Net.WebProxy proxyObject = new WebProxy();

            if (string.IsNullOrEmpty(ProxyUrl))
            {
                ProxyUrl = GetDefaultProxy(fullurl);
            }

            // When there is neither a configured nor a system proxy, the request keeps its default
            // proxy. Credentials are attached only when both the user name and the password are
            // non-empty.
            if (!string.IsNullOrEmpty(ProxyUrl))
            {
                // A proxy address that isn't a valid absolute URI throws here, outside the try, so
                // the exception reaches the caller.
                proxyObject.Address = new Uri(ProxyUrl);

                if (!string.IsNullOrEmpty(ProxyUserName) && !string.IsNullOrEmpty(ProxyPassword))
                {
                    proxyObject.Credentials = new NetworkCredential(ProxyUserName, ProxyPassword);
                }

                httpWebRequest.Proxy = proxyObject;
            }


            WebResponse httpResponse = null;

            try
            {
                Encoding enc = Encoding.UTF8;
                httpResponse = httpWebRequest.GetResponse();

                using (Stream st = httpResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(st, enc);
                    response = reader.ReadToEnd();
                }
            }
            catch (System.Net.WebException e)
            {
                // A ProtocolError means the server answered with an error status. Its response is
                // passed out unclosed for the caller to read and dispose; httpResponse is still
                // null here, so the finally block does not touch it.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    errorWebResponse = (HttpWebResponse)e.Response;

                    return ERROR_WEB_PROTOCOL;
                }
                else
                {
                    // Timeouts, name-resolution failures and connection failures arrive here and
                    // are logged as fatal.
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.Fatal);

                    return ERROR_FATAL;
                }
            }
            finally
            {
                if (httpResponse != null)
                {
                    httpResponse.Close();
                    httpResponse = null;
                }
            }

            return SUCCESS;
        }

        /// <summary>
        /// Asks the system proxy settings which proxy serves targetUrl. GetProxy returns the target
        /// itself when the target is bypassed, and that case maps to an empty string, as does a
        /// null DefaultWebProxy.
        /// </summary>
        public static string GetDefaultProxy(string targetUrl)
        {

            if (WebRequest.DefaultWebProxy != null)
            {

                System.Uri uri = System.Net.WebRequest.GetSystemWebProxy().GetProxy(new System.Uri(targetUrl));

                if (uri.AbsoluteUri.ToString() == targetUrl)
                {
                    return "";
                }

                else
                {
                        return uri.AbsoluteUri;
                }
            }
            return "";
        }
    }
}
