/*
 * Wraps the agent's two ways of talking to the server: synchronous HTTPS requests made with
 * WebRequest, and a publish/subscribe channel run by the Wrapper.AwsIot library, which reports
 * back through native callback pointers. The constructor keeps its own copy of the communication
 * settings. SendData builds each URL from that copy's domain and a per-target path, and takes its
 * timeout and proxy from the same copy. For pub/sub, Init must run first to create the wrapper and
 * register the callbacks. StartPubSub does nothing without them, and Dispose releases the wrapper.
 * Most failures come back as the integer codes declared at the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Reflection;
using Configuration;
using Newtonsoft.Json;
using Gateway.Log;
using System.Runtime.InteropServices;

namespace PCAgentForSCV7000
{
    class Communication : IDisposable
    {
        #region 戻り値
        /// <summary>
        /// The groups below reuse numbers: -1 is both ERROR_PARAM and PUBSUB_ERROR_FAILURE, and -2
        /// is both ERROR_BEFORE_INIT and PUBSUB_ERROR_BUSY. A code must therefore be read against
        /// the group it was taken from.
        /// </summary>
        public static readonly int SUCCESS = 0;         // 成功
        public static readonly int ERROR_PARAM = -1;    // パラメータエラー.
        public static readonly int ERROR_BEFORE_INIT = -2;    // 初期化前.
        public static readonly int ERROR_FATAL = -100;    // 致命的なエラー

        public static readonly int ERROR_NO_RESPONSE = -10;    // レスポンスがない
        public static readonly int ERROR_INVALID_DATA = -11;    // レスポンスで送られたデータを解釈できない
        public static readonly int ERROR_WEB_PROTOCOL = -12;// WEBプロトコルでエラーレスポンスが返された

        public static readonly int ERROR_CONNECT_FAILURE = -13; //サーバー通信確立に失敗

        public static readonly int PUBSUB_SUCCESS = 0;
        public static readonly int PUBSUB_ERROR_FAILURE = -1;
        public static readonly int PUBSUB_ERROR_BUSY = -2;
        public static readonly int PUBSUB_ERROR_DISCONNECTED = -3;
        #endregion

        // Dispose
        public void Dispose()
        {
            // Nulling the field after disposal makes a second Dispose call do nothing. It also
            // makes StartPubSub return 0 instead of calling into a disposed wrapper.
            if (_awsIotWrapper != null)
            {
                _awsIotWrapper.Dispose();
            }
            _awsIotWrapper = null;
        }

        // デストラクタ
        ~Communication()
        {
        }

        // Awsサーバー接続ライブラリ
        private Wrapper.AwsIot _awsIotWrapper = null;

        // 通信設定
        private readonly CommunicationConfig _communiationConfig;


        /// <summary>
		/// コンストラクタ
		/// </summary>
		public Communication(CommunicationConfig commConfig)
        {
            // Copy is called on a fresh CommunicationConfig instead of storing the caller's
            // object, and SendData reads only this instance.
            _communiationConfig = new CommunicationConfig();
            _communiationConfig.Copy(commConfig);

            _awsIotWrapper = null;
        }

        /// <summary>
        /// 1. Pub/Subファンクションポインター用delegateの定義(WrapperのcallbackDelegateと同一)
        /// </summary>
        /// <returns></returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PubSubDataCallbackDelegate();

        /// <summary>
        /// Cdecl fixes the calling convention that native code uses when it calls through the
        /// pointers made in Init.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool PubSubAbortCallbackDelegate();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LogCallbackDelegate(int logId);

        /// <summary>
        /// Pointers to the three callback delegates stay Zero until Init fills them and hands them
        /// to the wrapper.
        /// </summary>
        IntPtr callbackPtr = IntPtr.Zero;
        IntPtr abortCallbackPtr = IntPtr.Zero;
        IntPtr logCallbackPtr = IntPtr.Zero;

        /// <summary>
        /// 2. 初期化処理
        /// </summary>
        /// <returns></returns>
        public int Init(PubSubDataCallbackDelegate dataCallback, PubSubAbortCallbackDelegate abortCallback,
                LogCallbackDelegate logCallback, bool logout = false)
        {
            // Init must run before StartPubSub: it creates the wrapper that StartPubSub checks
            // for, and it registers the callbacks that HasCallbackPtr tests.
            _awsIotWrapper = new Wrapper.AwsIot();
            _awsIotWrapper.SetLogout(logout);

            // 1.
            // delegateからファンクションポインターへ
            callbackPtr = Marshal.GetFunctionPointerForDelegate(dataCallback);
            // A pointer from GetFunctionPointerForDelegate does not keep its delegate alive. The
            // caller must therefore hold references to all three delegates for as long as native
            // code may call them.
            abortCallbackPtr = Marshal.GetFunctionPointerForDelegate(abortCallback);
            logCallbackPtr = Marshal.GetFunctionPointerForDelegate(logCallback);

            // ファンクション初期化
            _awsIotWrapper.SetCallback(callbackPtr, abortCallbackPtr, logCallbackPtr);

            // There is no failure path in this method; reaching this point always gives SUCCESS.
            return SUCCESS;
        }

        /// <summary>
        /// Pub/Sub開始.
        /// AWS-IOT Rstdevice スレッド起動
        /// </summary>
        public int StartPubSub(string agentId, string printerSerial, string privateKey, string cert, string endpoint,
                                string proxy = "", int proxyPort = 0, string proxyUserName = "", string proxyPassword = "")
        {
            if (_awsIotWrapper != null && _awsIotWrapper.HasCallbackPtr())
            {
                // The wrapper's result is cast to int and returned unchanged.
                return (int)_awsIotWrapper.StartPubSub(agentId, printerSerial, privateKey, cert, endpoint,
                        proxy, proxyPort, proxyUserName, proxyPassword);
            }

            // Without a wrapper or registered callbacks nothing is started, and 0 is returned, the
            // same value as SUCCESS and PUBSUB_SUCCESS.
            return (int)0;
        }

        /// <summary>
		/// サーバーにデータ送信(スレッド終了まで待つ)
		/// </summary>
		/// <param name="sendType">送信方法</param>
		/// <param name="sendTarget">送信対象</param>
		/// <param name="data">送信データ(Jsonなど) nullでパラメータなし</param>
		/// <param name="response">result接点内のレスポンス(Jsonなど)</param>
		/// <returns>0:成功 失敗:それ以外</returns>
		public int SendData(SendType sendType, SendTarget sendTarget, string data, out string response, out HttpWebResponse errorWebResponse)
        {
            response = null;
            errorWebResponse = null;

            // URLの作成
            string url = null;
            switch (sendTarget)
            {
                case SendTarget.REAL_TIME:
                    url = "https://" + _communiationConfig.Domain + _communiationConfig.RealtimeDataURL;
                    break;

                case SendTarget.TEST:
                    url = "https://" + _communiationConfig.Domain + _communiationConfig.CommTestURL;
                    break;

                case SendTarget.PERIODIC:
                    url = "https://" + _communiationConfig.Domain + _communiationConfig.PeriodicDataURL;
                    break;

                case SendTarget.EVENT:
                    url = "https://" + _communiationConfig.Domain + _communiationConfig.EventDataURL;
                    break;

                case SendTarget.GET_CERT:
                    url = "https://" + _communiationConfig.Domain + _communiationConfig.GetCertURL;
                    break;

            }

            // 送信データの作成
            var encoding = new System.Text.UTF8Encoding();
            // The body stays empty for null or empty data, which sets ContentLength to 0 and skips
            // writing the request stream below.
            List<byte> sendData = new List<byte>(0);
            if(!string.IsNullOrEmpty(data))
            {
                sendData.AddRange(encoding.GetBytes(data));
            }

            //HttpWebRequestの作成
            System.Net.WebRequest req = System.Net.WebRequest.Create(url);

            //リクエストの設定
            req.ContentType = "application/json";
            // ContentLength counts UTF-8 bytes, not characters: "é" is one character but two
            // bytes.
            req.ContentLength = sendData.Count;
            // WebRequest.Timeout is in milliseconds and applies to the GetRequestStream and
            // GetResponse calls below.
            req.Timeout = _communiationConfig.CommTimeout;
            // Any other SendType leaves Method unchanged.
            switch (sendType)
            {
                case SendType.GET:
                    {
                        req.Method = "GET";
                        break;
                    }
                case SendType.POST:
                    {
                        req.Method = "POST";
                        break;
                    }
            }

            // Proxy設定作成
            string proxyUserName = _communiationConfig.ProxySettings.UserName;
            string proxyPassword = _communiationConfig.ProxySettings.Password;
            string proxyAddress = _communiationConfig.ProxySettings.Address;
            LogManager.OutputLogI(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                "Proxy Set: [" + proxyAddress + "], [" + proxyUserName + "]", LogLevel.LEVEL_ERROR);

            var proxyInfo = new WebProxy();

            // 自前でセットされていないときにはwinhttpから引っ張る。
            if(string.IsNullOrEmpty(proxyAddress))
            {
                // プロキシ情報取得
                proxyAddress = GetDefaultProxy(url);
            }

            // A proxy address from the settings takes precedence, and the system proxy is looked
            // up only when that address is empty. When both are empty, req.Proxy keeps
            // WebRequest's default. Credentials are attached only when both the user name and the
            // password are non-empty.
            if (!string.IsNullOrEmpty(proxyAddress))
            {
                // An address that is not an absolute URI makes new Uri throw here, outside the try
                // block, so the exception reaches the caller.
                proxyInfo.Address = new Uri(proxyAddress);
                if (!string.IsNullOrEmpty(proxyUserName) && !string.IsNullOrEmpty(proxyPassword))
                {
                    proxyInfo.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
                }

                req.Proxy = proxyInfo;
            }


            // POST送信するデータを書き込む.
            try
            {
                // A WebException while opening or writing the stream, such as an unreachable
                // server, returns ERROR_CONNECT_FAILURE. Any other exception returns ERROR_FATAL.
                if (sendData.Count > 0)
                {
                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(sendData.ToArray(), 0, sendData.Count);
                    }
                }
            }
            catch (WebException e)
            {
                LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Status: " + e.Status + ", Detail:" + e.Message, LogLevel.LEVEL_ERROR);

                return ERROR_CONNECT_FAILURE;
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "" + e.Message, LogLevel.LEVEL_ERROR);

                return ERROR_FATAL;
            }

            // result部分およびエラー原因送信を抜き出すブロック.
            {
                WebResponse webRes = null;
                try
                {
                    // Responseを取得.
                    webRes = req.GetResponse();
                    using (Stream stream = webRes.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(stream, encoding);
                        response = sr.ReadToEnd();
                    }
                }
                catch (WebException e)
                {
                    // ProtocolError means the server answered with an error status. Its
                    // HttpWebResponse goes to the caller through errorWebResponse and is not
                    // closed here, so the caller must close it. Other WebExceptions, such as
                    // timeouts, are logged and return ERROR_FATAL.
                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        errorWebResponse = (HttpWebResponse)e.Response;

                        return ERROR_WEB_PROTOCOL;
                    }
                    else
                    {
                        LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "" + e.Message, LogLevel.LEVEL_ERROR);

                        return ERROR_FATAL;
                    }
                }
                finally
                {
                    // HttpWebResponseを閉じる.
                    if (webRes != null)
                    {
                        // webRes is non-null only when GetResponse succeeded, so this closes the
                        // successful response after its body was read into response.
                        webRes.Close();
                        webRes = null;
                    }
                }
            }

            return SUCCESS;
        }

         // winhttpから代表プロキシを取得
        public static string GetDefaultProxy(string targetUrl)
        {
            //指定したURIに対応するシステムのプロキシ設定
            if (System.Net.WebRequest.DefaultWebProxy != null)
            {
                //指定したURIに対応するシステムのプロキシ設定
                Uri proxyUri = System.Net.WebRequest.GetSystemWebProxy().GetProxy(new Uri(targetUrl));

                //プロキシ設定の場合、targetUrlとproxyUri.AbsoluteUriは異なるはず。
                if (proxyUri.AbsoluteUri.ToString().Equals(targetUrl))
                {
                    return "";
                }
                else
                {
                    return proxyUri.AbsoluteUri;
                }
            }
            else
            {
                // With no default web proxy, the system setting is not consulted and "" tells
                // SendData to set no explicit proxy.
                return "";
            }
        }
    }
}
