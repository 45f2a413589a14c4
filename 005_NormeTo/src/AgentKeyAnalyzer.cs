/*
 * Validates a base64 agent key and unpacks it into a KeyInfo. AnalyzeKey first passes the raw
 * string to the AwsIot wrapper's CheckAgentKey and disposes the wrapper whatever the result. It
 * then decodes the bytes and walks them with a running offset through fixed-width fields and one
 * zero-terminated field. The outcome is one of the int codes below, and the out KeyInfo stays null
 * on every failure.
 */
using System;
using System.Text;
using System.Reflection;
using Wrapper;
using Gateway.Log;

namespace NormeTo
{
    /// <summary>
    /// Immutable holder for the fields AnalyzeKey decodes; its string fields come from fixed-width
    /// buffers, so they may end in '\0' characters.
    /// </summary>
    public class KeyInfo
    {
        /// <summary>
        /// The 64 leading bytes of the decoded key, kept raw rather than converted to text.
        /// </summary>
        public readonly byte[] DegitalCert;
        public readonly string ServerURL;
        public readonly string CustomerID;
        public readonly string AuthenticationServerID;
        public readonly string AuthenticationServerPassword;

        public KeyInfo(byte[]digiCert, string serverUrl, string customerId, string authServerId, string authServerPass)
        {
            DegitalCert = digiCert;
            ServerURL = serverUrl;
            CustomerID = customerId;
            AuthenticationServerID = authServerId;
            AuthenticationServerPassword = authServerPass;
        }
    };

    class AgentKeyAnalyzer
    {
        private static readonly int DIGITAL_CERT_SIZE = 64;
        private static readonly int SERVER_URL_MAX = 50;
        private static readonly int CUSTOMER_ID_SIZE = 32;
        private static readonly int REMOTE_ENABLE = 1;
        private static readonly int SERVER_ID_SIZE = 16;
        private static readonly int SERVER_PASS_SIZE = 16;
        private static readonly Encoding _keyEncode = Encoding.UTF8;

        /// <summary>
        /// AnalyzeKey returns these codes: zero on success and negative on failure. ERROR_SIZE
        /// covers any non-format exception raised while slicing the decoded bytes.
        /// </summary>
        public static readonly int SUCCESS = 0;
        public static readonly int ERROR_KEY_FORMAT = -1;
        public static readonly int ERROR_SIZE = -2;
        public static readonly int ERROR_KEY_CERT = -3;

        /// <summary>
        /// Holds the wrapper only during the check in AnalyzeKey; it is disposed and reset to null
        /// on both outcomes before parsing starts.
        /// </summary>
        private AwsIot _awsIotWrapper;

        /// <summary>
        /// Null or empty input returns ERROR_KEY_FORMAT before any wrapper is created, and a base64
        /// FormatException later maps to the same code.
        /// </summary>
        public int AnalyzeKey(String key, out KeyInfo keyInfo)
        {
            keyInfo = null;

            if (string.IsNullOrEmpty(key))
            {
                return ERROR_KEY_FORMAT;
            }

            _awsIotWrapper = new AwsIot();

            if (!_awsIotWrapper.CheckAgentKey(key))
            {
                _awsIotWrapper.Dispose();
                _awsIotWrapper = null;
                return ERROR_KEY_CERT;
            }

            _awsIotWrapper.Dispose();
            _awsIotWrapper = null;

            try
            {
                int offset = 0;
                byte[] source = Convert.FromBase64String(key);

                // Initialize digital certificate
                byte[] reservedArea = new byte[DIGITAL_CERT_SIZE];
                Array.Copy(source, offset, reservedArea, 0, DIGITAL_CERT_SIZE);
                offset += DIGITAL_CERT_SIZE;

                // Initialize serverURL
                byte[] serverUrl = new byte[SERVER_URL_MAX];
                for (int i = 0; i < serverUrl.Length; ++i)
                {
                    serverUrl[i] = 0x00;
                }

                int count = 0;
                int index = offset;

                // Copies bytes until it reaches a zero byte or 50 bytes. For example, a 20-byte
                // URL at 64..83 with a zero at 84 stops there, and offset becomes 85, which skips
                // the terminator.
                for (; index < offset + SERVER_URL_MAX; ++index)
                {
                    if (source[index] == 0x00)
                    {
                        break;
                    }
                    serverUrl[count] = source[index];
                    count++;
                }
                offset = index + 1;

                // Initialize customerId
                byte[] customerId = new byte[CUSTOMER_ID_SIZE];
                // Continuing the example, the customer ID spans 85..116, the flag byte is at 117,
                // the server ID is 118..133 and the password is 134..149. The decoded key
                // therefore needs at least 150 bytes; a shorter one makes Array.Copy or the
                // indexer throw, which gives ERROR_SIZE.
                Array.Copy(source, offset, customerId, 0, CUSTOMER_ID_SIZE);
                offset += CUSTOMER_ID_SIZE;

                // Initialize remoteEnable
                byte remoteEnable = source[offset];
                offset += REMOTE_ENABLE;

                // Initialize serverID
                byte[] serverID = new byte[SERVER_ID_SIZE];
                Array.Copy(source, offset, serverID, 0, SERVER_ID_SIZE);
                offset += SERVER_ID_SIZE;

                // Initialize password
                byte[] password = new byte[SERVER_PASS_SIZE];
                Array.Copy(source, offset, password, 0, SERVER_PASS_SIZE);
                offset += SERVER_PASS_SIZE;

                // GetString decodes each whole buffer, so the unused zero bytes of the URL buffer
                // and any zero padding in the fixed fields remain in the strings as '\0'
                // characters.
                KeyInfo keyinfoObj = new KeyInfo(reservedArea, _keyEncode.GetString(serverUrl), _keyEncode.GetString(customerId), _keyEncode.GetString(serverID), _keyEncode.GetString(password));
                keyInfo = keyinfoObj;
            }
            catch (System.FormatException e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Key Format is invalid. Detail: " + e.Message, LogLevel.High);
                return ERROR_KEY_FORMAT;
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Agent key is invliad. Detail: " + e.Message, LogLevel.High);
                return ERROR_SIZE;
            }

            return SUCCESS;
        }
    }
}
