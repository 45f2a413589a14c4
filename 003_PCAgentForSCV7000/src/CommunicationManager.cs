/*
 * Keeps a queue of outgoing items and posts them over HTTP from a timer handler, retrying on
 * timeout and server errors. A background task obtains an MQTT endpoint with key and certificate
 * files, then starts the native pub/sub connection. Init must run first: it builds the
 * Communication object, restores saved queue entries, starts the send timer and launches the
 * pub/sub task. SetSendQueue adds items and shortens the timer interval so a send pass runs soon.
 * The timer handler and Dispose take the same static semaphore, so a send pass and shutdown never
 * overlap. On Dispose, queued EVENT items are saved into the encrypted config for the next Init to
 * restore.
 */
using Gateway.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static PCAgentForSCV7000.Common;
using Configuration;
using Path = PCAgentForSCV7000.Common.Path;

namespace PCAgentForSCV7000
{
    class CommunicationManager : IDisposable
    {
        #region -- Static variables --

        /// <summary>
        /// 処理成功
        /// </summary>
        private static readonly int SUCCESS = 0;
        /// <summary>
        /// パラメタエラー
        /// </summary>
        private static readonly int ERROR_PARAM = -1;
        /// <summary>
        /// 証明書作成エラー
        /// </summary>
        private static readonly int ERROR_MAKE_CERT = -2;
        /// <summary>
        /// JSON構造エラー
        /// </summary>
        private static readonly int ERROR_JSON_STUCTURE = -10;
        /// <summary>
        /// 証明書取得リクエスト送信時にエラー (通信エラー)
        /// </summary>
        private static readonly int ERROR_COMMUNICATION = -11;

        /// <summary>
        /// Native関数呼出成功
        /// </summary>
        private static readonly int NATIVE_ERROR_SUCCESS = 0;

        /// <summary>
        /// 送信監視間隔(ミリ秒) [通信が継続してエラーに陥る場合]
        /// </summary>
        private static readonly int SEND_MONITORING_INTERVAL_FATAL = 3600000;
        /// <summary>
        /// 送信監視間隔(ミリ秒)
        /// </summary>
        private static readonly int SEND_MONITORING_INTERVAL = 60000;
        /// <summary>
        /// 送信キュー最大数
        /// </summary>
        private static readonly int QUEUE_MAX = 50;

        /// <summary>
        /// 送信キュー削除時間(時)
        /// </summary>
        private static readonly int QUEUE_DELETE_LIMIT_HOUR = 240;

        /// <summary>
        /// コネクタが起動している状態で、接続もできない状態を発生後に移行する際のタイムアウト(ミリ秒)
        /// </summary>
        public static readonly int CONNECT_FAILURE_TIMEOUT = 5000;

        /// <summary>
        /// Pubsub プロセスのリトライMAX回数
        /// </summary>
        private static readonly int PUBSUB_RETRY_MAX = 10;

        /// <summary>
        /// 証明書を取得する際の MQTT エンドポイント取得時に失敗を許容する回数
        /// </summary>
        private static readonly int COUNT_FAILED_GET_MQTT = 10;

        /// <summary>
        /// 送信部用の排他制御に使用する変数
        /// </summary>
        private static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);
        #endregion

        #region -- JSON定義 --

        /// <summary>
        /// MQTTエンドポイント取得JSON
        /// </summary>
        private static readonly string JSON_BASE = @"{""Id"" : #ID#,""Password"" : #PASSWORD#,""SerialNo"" : #SERIAL_NO#}";

        #endregion

        #region -- 内部変数 --

        /// <summary>
        /// スレッド監視停止制御用
        /// </summary>
        private bool _timerStop;

        /// <summary>
        /// Native 側処理完了判定
        /// </summary>
        private bool _nativeFinish;

        /// <summary>
        /// 送信キュー
        /// </summary>
        private ConcurrentQueue<SendItem> _sendQueue;

        /// <summary>
        /// リトライ回数
        /// </summary>
        private int _sendTimeoutRetry = 5;
        /// <summary>
        /// リトライ待ち時間(ミリ秒)
        /// </summary>
        private int _sendRetryWait = 5;

        /// <summary>
        /// 送信監視Timer
        /// </summary>
        private System.Timers.Timer _sendProcess;

        /// <summary>
        /// 通信部
        /// </summary>
        private Communication _communication;

        /// <summary>
        /// パブサブコールバック
        /// </summary>
        private Communication.PubSubDataCallbackDelegate _dataCallback;
        /// <summary>
        /// パブサブ Abort コールバック
        /// </summary>
        private Communication.PubSubAbortCallbackDelegate _abortCallback;

        /// <summary>
        /// ネイティブ側ログコールバック
        /// </summary>
        private Communication.LogCallbackDelegate _logCallback;
        /// <summary>
        /// コミュニケーションステータス
        /// </summary>
        private Boolean _communicationStatus;
        /// <summary>
        /// 通信ステータス
        /// </summary>
        public Boolean CommunicationStatus { get { return _communicationStatus; } }
        /// <summary>
        /// Native処理完了ステータス
        /// </summary>
        public Boolean NativeFinish { get { return _nativeFinish; } private set { _nativeFinish = value; } }

        #endregion

        #region -- Constructor/Destructor --

        public CommunicationManager()
        {
            _timerStop = false;
            // The queue exists from construction, so LoadSendHistory has a target. SetSendQueue
            // still refuses items until Init creates the timer.
            _sendQueue = new ConcurrentQueue<SendItem>();
            _sendProcess = null;
            _communication = null;
            _communicationStatus = false;
        }

        /// <summary>
        /// Order matters here. The stop flag is set before the semaphore is taken, so a running
        /// send pass leaves its loop at the next item and does not restart the timer. The queue is
        /// saved before the Communication object is disposed.
        /// </summary>
        public void Dispose()
        {
            _timerStop = true;
            // The semaphore is static, so every CommunicationManager instance shares it. This call
            // blocks until any send pass in progress has released it.
            _semaphoreSlim.Wait();

            if (_sendQueue != null)
            {
                if (!_sendQueue.IsEmpty)
                {
                    // SaveSendHistory drains the queue; only EVENT items are kept in the saved
                    // history.
                    SaveSendHistory();
                }
            }

            if (_communication != null)
            {
                _communication.Dispose();
                _communication = null;
            }

            if (_sendProcess != null)
            {
                _sendProcess.Dispose();
                _sendProcess = null;
            }

            _semaphoreSlim.Release();
        }

        #endregion


        #region -- Member functions --

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="config">通信設定</param>
        /// <param name="dataCallback">通信データコールバック</param>
        /// <param name="abortCallback">パブサブ Abort コールバック</param>
        /// <param name="logCallback">ネイティブログコールバック</param>
        /// <param name="logout">ログ出力の有無</param>
        /// <returns></returns>
        public int Init(CommunicationConfig config, Communication.PubSubDataCallbackDelegate dataCallback, Communication.PubSubAbortCallbackDelegate abortCallback, Communication.LogCallbackDelegate logCallback, Boolean logout = false)
        {
            // Keeping the delegates in fields holds references to them for this object's lifetime.
            // PubSubTask also invokes _abortCallback directly.
            _dataCallback = dataCallback;
            _abortCallback = abortCallback;
            _logCallback = logCallback;

            _communication = new Communication(config);
            _communication.Init(_dataCallback, _abortCallback, _logCallback, logout);

            // CommRetry is the attempt count for both the certificate request and each queued
            // item. With a value of 0 or less no attempt is made, so every send ends as failed.
            _sendTimeoutRetry = config.CommRetry;

            // 送信キュー復元
            LoadSendHistory();

            // 送信監視スレッド開始
            _sendProcess = new System.Timers.Timer(10000);
            // The first pass runs 10 seconds after Init; after that the handler chooses its own
            // interval.
            _sendProcess.Elapsed += new ElapsedEventHandler(SendMainThread);
            // AutoReset is true, but the handler stops the timer on entry and restarts it in
            // finally, so passes never run side by side.
            _sendProcess.AutoReset = true;
            _sendProcess.Start();

            // Cleared before the task starts. PubSubTask sets it true only when its loop exits
            // through native success or the abort callback, not when the CA certificate file is
            // missing.
            _nativeFinish = false;
            // PubSubTask loops with minute-long sleeps, so it runs as a thread-pool task instead
            // of blocking Init.
            Task.Run(() =>
            {
                PubSubTask();

                return;
            });

            LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "> Complete CommunicationManager Initialization");

            return SUCCESS;
        }

        /// <summary>
        /// MQTT用のエンドポイントと証明書の取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="password">パスワード</param>
        /// <param name="serial">シリアル番号</param>
        /// <param name="mqttEndpoint">MQTT用のエンドポイント</param>
        /// <returns>MQTT用のエンドポイントと取得できた証明書を出力として返します。</returns>
        public int GetMqttCertInfo(string id, string password, string serial, out string mqttEndpoint)
        {
            // Set first so every early return leaves an empty string rather than null.
            mqttEndpoint = "";

            string pPrivateKeyPath = Path.GetConfigDirectory() + @"\" + Path.PRIVATE_KEY_FILE_NAME;
            string pCertificationPath = Path.GetConfigDirectory() + @"\" + Path.CERTIFICATION_FILE_NAME;

            // 渡されたパラメタ確認
            if (string.IsNullOrEmpty(id) ||
                string.IsNullOrEmpty(password) ||
                string.IsNullOrEmpty(serial))
            {
                // A missing credential fails before any request is made.
                return ERROR_PARAM;
            }

            // 返却格納用の変数
            string response = null;
            HttpWebResponse hr = null;

            // RequestBody作成 (値はJSON文字列として埋め込む)
            var request_body = JSON_BASE.Replace(@"#ID#", JsonConvert.ToString(id)).Replace(@"#PASSWORD#", JsonConvert.ToString(password)).Replace(@"#SERIAL_NO#", JsonConvert.ToString(serial));

            // 送信 & Retry
            var send_complete = false;

            // JsonConvert.ToString writes each value as a quoted, escaped JSON string, so an id of
            // abc appears in the body as "abc". The loop makes up to _sendTimeoutRetry attempts;
            // only HTTP 408 and 5xx lead to another attempt. Example: with CommRetry 3 and answers
            // 503, 503, then success, the third attempt sets send_complete.
            for (int i = 0; i < _sendTimeoutRetry; ++i)
            {
                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send Start(Get Cert)", LogLevel.DEBUG);

                // SendData fills response and hr; hr is only examined when the result is not
                // SUCCESS.
                var result = _communication.SendData(SendType.POST, SendTarget.GET_CERT, request_body, out response, out hr);

                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send end(ret: {result})", LogLevel.DEBUG);

                // 送信判定成功判定
                if (result == Communication.SUCCESS)
                {
                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send Success", LogLevel.DEBUG);
                    send_complete = true;
                    break;
                }

                // 送信時エラー@ 回復可能な場合再送
                if (hr != null)
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send -> Code: {hr.StatusCode}, Description: {hr.StatusDescription}", LogLevel.DEBUG);

                    if ((int)hr.StatusCode == 408)
                    {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send(408) -> Sleep and retry", LogLevel.DEBUG);
                        // _sendRetryWait is 5, so the pause between attempts is 5 milliseconds.
                        System.Threading.Thread.Sleep(_sendRetryWait);
                        continue;
                    }
                    else if(500 <= (int)hr.StatusCode && (int)hr.StatusCode < 600)
                    {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send(500 <= x < 600) -> Sleep and retry", LogLevel.DEBUG);
                        System.Threading.Thread.Sleep(_sendRetryWait);
                        continue;
                    }
                    else
                    {
                        // 回復不可能
                        break;
                    }
                }
                else
                {
                    // 送信時エラーA 回復不可能
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send -> (null)", LogLevel.DEBUG);
                    // Without a response object there is no status to classify, so no further
                    // attempt is made.
                    break;
                }
            }

            if (send_complete)
            {
                // mqttエンドポイントと証明書の取得処理
                string mqttEndpointLocal = null;
                // MakeCertForMqtt parses the body and writes the key and certificate files; its
                // error code is passed back unchanged.
                int ret = MakeCertForMqtt(response, out mqttEndpointLocal);
                if (ret != SUCCESS)
                {
                    return ret;
                }
                // The out value is assigned only after the files are written, so callers see an
                // endpoint only on full success.
                mqttEndpoint = mqttEndpointLocal;
                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[PubSub] Success get mqtt endpoint: {mqttEndpointLocal}", LogLevel.INFO);

                return SUCCESS;
            }

            // Reached when every attempt failed or a non-retryable status stopped the loop.
            return ERROR_COMMUNICATION;
        }

        /// <summary>
        /// 証明書を作成する
        /// </summary>
        /// <param name="data">受信データ(本来の証明書フォーマット)</param>
        public int MakeCertForMqtt(string data, out string endpoint)
        {
            endpoint = null;

            // A null or empty body counts as a parameter error, separate from malformed JSON.
            if (string.IsNullOrEmpty(data))
            {
                return ERROR_PARAM;
            }

            // Json解析
            string pEndPoint = null;
            string pPrivateKey = null;
            string pCertification = null;

            try
            {
                // JObject.Parse throws on invalid JSON or a non-object root; the catch below turns
                // that into ERROR_JSON_STUCTURE.
                JObject myobject = JObject.Parse(data);

                if (myobject == null)
                {
                    throw new Exception("Result of json parse was null.");
                }

                // The response must carry EndPoint, PrivateKey and Certification. Any exception
                // while reading them is caught below, and an empty value returns
                // ERROR_JSON_STUCTURE.
                pEndPoint = myobject["EndPoint"].Value<string>();
                pPrivateKey = myobject["PrivateKey"].Value<string>();
                pCertification = myobject["Certification"].Value<string>();

                // null or empty 判定
                if (string.IsNullOrEmpty(pEndPoint) || string.IsNullOrEmpty(pPrivateKey) || string.IsNullOrEmpty(pCertification))
                {
                    return ERROR_JSON_STUCTURE;
                }
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Make cert{e.Message}", LogLevel.DEBUG);
                return ERROR_JSON_STUCTURE;
            }

            // Both files go into the config directory and replace earlier ones. PubSubTask reads
            // them from these same paths.
            try
            {
                // ファイル作成
                System.IO.File.WriteAllText(Path.GetConfigDirectory() + @"\" + Path.PRIVATE_KEY_FILE_NAME, pPrivateKey);
                System.IO.File.WriteAllText(Path.GetConfigDirectory() + @"\" + Path.CERTIFICATION_FILE_NAME, pCertification);
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Make cert{e.Message}", LogLevel.DEBUG);
                return ERROR_MAKE_CERT;
            }

            // Assigned last, so the endpoint stays null on every error return.
            endpoint = pEndPoint;

            return SUCCESS;
        }

        /// <summary>
        /// 通知 送信スレッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendMainThread(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The shared semaphore is held for the whole pass, because Dispose waits on it before
            // saving the queue.
            _semaphoreSlim.Wait();

            LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Start Thread", LogLevel.INFO);

            // Stopping the timer keeps another Elapsed event from starting during this pass;
            // finally restarts it unless shutdown has begun.
            _sendProcess.Stop();

            // Dispose may have set the flag between the event firing and the semaphore being
            // acquired.
            if (_timerStop)
            {
                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Stop send thread. (Top)");
                _semaphoreSlim.Release();
                return;
            }

            try
            {
                if (_sendQueue.IsEmpty)
                {
                    // An empty queue goes back to the one-minute poll, replacing the 1 ms interval
                    // set by SetSendQueue.
                    _sendProcess.Interval = SEND_MONITORING_INTERVAL;

                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> No Data in Queue", LogLevel.INFO);
                }

                while (!_sendQueue.IsEmpty)
                {
                    // Returning here skips the trailing interval change. finally still releases
                    // the semaphore and, because the flag is set, does not restart the timer.
                    if (_timerStop)
                    {
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Stop send thread. (Send Loop)");
                        return;
                    }

                    // Keeps only the newest QUEUE_MAX items. For example, with 53 queued, the
                    // three oldest are dropped unsent.
                    while (_sendQueue.Count > QUEUE_MAX)
                    {
                        _sendQueue.TryDequeue(out SendItem dequeue_temp);
                    }

                    SendItem item = null;
                    // Peek rather than dequeue: the item stays at the head until it is sent,
                    // dropped as too old, or kept by the failure rebuild below.
                    if (!_sendQueue.TryPeek(out item))
                    {
                        break;
                    }

                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> TryPeek (Send Loop)" + item.FileName);

                    // キュー削除時間経過
                    if ((System.DateTime.Now - item.SetDate) >= new System.TimeSpan(QUEUE_DELETE_LIMIT_HOUR, 0, 0))
                    {
                        // An item whose SetDate is 240 hours (ten days) or more in the past is
                        // dropped without a send attempt.
                        _sendQueue.TryDequeue(out SendItem dequeue_temp);
                        continue;
                    }

                    // 送信処理実行
                    _communicationStatus = false;
                    for (int i = 0; i < _sendTimeoutRetry; ++i)
                    {

                        // The retry rule matches GetMqttCertInfo. After a 408 or 5xx it sleeps and
                        // retries, up to _sendTimeoutRetry attempts. Any other status, or a
                        // missing response object, ends the attempts for this item.
                        string response = null;
                        HttpWebResponse hr = null;

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send Start", LogLevel.DEBUG);

                        // Each item is posted to its own target with its stored contents.
                        var result = _communication.SendData(SendType.POST, item.Type, item.Contents, out response, out hr);

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send end", LogLevel.DEBUG);

                        // 送信判定成功判定
                        if (result == Communication.SUCCESS)
                        {
                            LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Send Success -> {item.FileName}, Response: {response}", LogLevel.DEBUG);
                            // Success is recorded only here. It is cleared before each item, so
                            // a failed item is never taken for sent.
                            _communicationStatus = true;
                            break;
                        }

                        // 送信時エラー@ 回復可能な場合再送
                        if (hr != null)
                        {
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send -> Code: {hr.StatusCode}, Description: {hr.StatusDescription}", LogLevel.DEBUG);

                            if ((int)hr.StatusCode == 408)
                            {
                                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send(408) -> Sleep and retry", LogLevel.DEBUG);
                                System.Threading.Thread.Sleep(_sendRetryWait);
                                continue;
                            }
                            else if(500 <= (int)hr.StatusCode && (int)hr.StatusCode < 600)
                            {
                                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send(500 <= x < 600) -> Sleep and retry", LogLevel.DEBUG);
                                System.Threading.Thread.Sleep(_sendRetryWait);
                                continue;
                            }
                            else
                            {
                                // 回復不可能
                                break;
                            }
                        }
                        else
                        {
                            // 送信時エラーA 回復不可能
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Error Send -> (null)", LogLevel.DEBUG);
                            break;
                        }
                    }

                    // On failure the queue is rebuilt keeping only EVENT items in their original
                    // order, including the failed head when it is an EVENT; all other items are
                    // discarded. The pass then ends, and the kept items wait for the next timer
                    // event. Example: [EVENT a, other b, EVENT c] with a failing becomes [a, c].
                    if (_communicationStatus == false)
                    {
                        ConcurrentQueue<SendItem> buf = new ConcurrentQueue<SendItem>();

                        foreach (SendItem si in _sendQueue)
                        {
                            if (si.Type == SendTarget.EVENT)
                            {
                                buf.Enqueue(si);
                            }
                            // Logged for every item, including those that are not kept.
                            LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Re-Enqueue: {si.FileName}({si.Type})", LogLevel.INFO);
                        }
                        _sendQueue = buf;
                        break;
                    }

                    // 送信成功 or 送信不能ファイルの削除
                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"<COMM> Dequeue: {item.FileName}", LogLevel.INFO);
                    // Only a successful send reaches this point, so the head removed here is the
                    // item just sent.
                    _sendQueue.TryDequeue(out item);
                }

                // 送信間引き
                _sendProcess.Interval = SEND_MONITORING_INTERVAL;
            }
            catch (Exception err)
            {
                // Any exception is logged as fatal and backs the poll off to one hour (3,600,000
                // ms).
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message, LogLevel.INFO);
                _sendProcess.Interval = SEND_MONITORING_INTERVAL_FATAL;
            }
            finally
            {
                if (!_timerStop)
                {
                    // Start is called after the Interval change, so the next pass uses the
                    // interval chosen above.
                    _sendProcess.Start();
                }

                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Pub/Sub 受信スレッド (停止不能ループなので、専用のスレッドで動作する)
        /// </summary>
        private void PubSubTask()
        {
            // 設定情報取得
            string pEndpoint = null;
            string pAuthServiceID = null;
            string pAuthServicePassword = null;
            string pSN = null;
            string pAgentSN = null;

            string pDomain = null;
            string pCheckURL = null;
            int localPort = 0;
            string localHostname = null;
            string localUsername = null;
            string localPassword = null;

            // These are the same paths MakeCertForMqtt writes to.
            string pPrivateKeyPath = Path.GetConfigDirectory() + @"\" + Path.PRIVATE_KEY_FILE_NAME;
            string pCertificationPath = Path.GetConfigDirectory() + @"\" + Path.CERTIFICATION_FILE_NAME;
            // The CA root certificate comes from GetBaseConfigDirectory, not GetConfigDirectory
            // like the key and certificate.
            string pCACertPath = Path.GetBaseConfigDirectory() + @"\" + Path.CA_ROOT_CERT_NAME;

            // Without the CA root file the task ends at once, and NativeFinish stays false.
            if (!File.Exists(pCACertPath))
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] CA Cert({pCACertPath}) is nothing. Abort pubsub Process.", LogLevel.INFO);
                return;
            }

            bool is_certificated = false;
            // Set once the certified flag is cleared: the saved files then no longer count, so a
            // fresh certificate is requested.
            bool is_certificate_reset = false;
            // One counter serves two purposes: it counts rounds with an empty endpoint and failed
            // native pub/sub calls.
            int failed_count = 0;

            // Each round reloads settings, makes sure a certificate exists, then starts pub/sub.
            // The loop ends only on native success or when the abort callback returns true.
            while (true)
            {
                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Start Pubsub check sequence.", LogLevel.DEBUG);
                // Settings are read again each round, so a changed MqttURL or proxy takes effect
                // on the next round.
                using (var cManager = ConfigManager.GetInstance())
                {
                    pEndpoint = cManager.AppConfig.Communication.MqttURL;

                    pAuthServiceID = cManager.AppConfig.Communication.AuthServiceID;
                    pAuthServicePassword = cManager.AppConfig.Communication.AuthServicePassword;
                    pAgentSN = cManager.AppConfig.JsonHeader.AgentCode;
                    pSN = cManager.AppConfig.JsonHeader.SerialNumber;

                    pDomain = cManager.AppConfig.Communication.Domain;
                    pCheckURL = cManager.AppConfig.Communication.CommTestURL;

                    //プロキシ設定
                    string local_proxy = "";
                    try {

                        // RAWのURLを作る
                        string tmp_url = "https://" + pDomain + pCheckURL;

                        WebProxy myProxy = new WebProxy();
                        // The configured proxy address is used; the OS proxy for the check URL is
                        // queried only when none is configured.
                        local_proxy = cManager.AppConfig.Communication.ProxySettings.Address;
                        if(string.IsNullOrEmpty(local_proxy))
                        {
                            //WindowsOSに問い合わせ
                            local_proxy = Communication.GetDefaultProxy(tmp_url);
                        }
                    }
                    catch (Exception eee)
                    {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Proxy setting error (Check Default). Detail:" + eee.Message, LogLevel.INFO);
                    }
                    

                    string _temphostname = "";
                    int _tempport = 0;
                    try
                    {
                        if(local_proxy.Equals("") == false)
                        {
                            var _urlsetting = new Uri(local_proxy);

                            _temphostname = _urlsetting.Host;
                            _tempport = _urlsetting.Port;
                        }

                    }
                    catch (Exception)
                    {
                    }

                    // An empty host and port 0 are passed on when no proxy could be determined.
                    localHostname = _temphostname ?? "";
                    localPort = _tempport ;
                    localUsername = cManager.AppConfig.Communication.ProxySettings.UserName ?? "";
                    localPassword = cManager.AppConfig.Communication.ProxySettings.Password ?? "";

                }

                // 証明書判定
                if (!is_certificate_reset && File.Exists(pPrivateKeyPath) && File.Exists(pCertificationPath))
                {
                    // Existing key and certificate files count as certified at the start of every
                    // round until failures clear the flag.
                    is_certificated = true;
                }
                else
                {
                    // Reached when a file is missing or after a reset; is_certificated keeps its
                    // current value.
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Private Key or cert is nothing.", LogLevel.DEBUG);
                }


                // 証明書がなければ証明書の取得を試みる
                while (!is_certificated)
                {
                    // Blocks this task until a certificate is obtained. The agent code is sent as
                    // the serial number.
                    LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Execute GetCert", LogLevel.INFO);

                    string gotEndpoint = "";

                    var ret = GetMqttCertInfo(pAuthServiceID, pAuthServicePassword, pAgentSN, out gotEndpoint);
                    if (ret == SUCCESS)
                    {
                        using (var cManager = ConfigManager.GetInstance())
                        {
                            // The new endpoint is written into the config, so later rounds read it
                            // back as MqttURL.
                            cManager.AppConfig.Communication.MqttURL = gotEndpoint;
                            pEndpoint = gotEndpoint;
                        }
                        is_certificated = true;
                        break;
                    }
                    else
                    {
                        // Waits a minute between failed certificate requests; each request may
                        // itself make several HTTP attempts.
                        Thread.Sleep(60000);
                    }
                }

                //パブサブ
                // 必要パラメタの確認
                if (string.IsNullOrEmpty(pAgentSN) || string.IsNullOrEmpty(pSN) || string.IsNullOrEmpty(pEndpoint))
                {
                    // Builds a list of the missing names. For example, with only the agent code
                    // present it reads "/Printer SN/Endpoing".
                    string param_error_log = "";

                    if (string.IsNullOrEmpty(pAgentSN))
                    {
                        param_error_log = @"Agent SN";
                    }

                    if (string.IsNullOrEmpty(pSN))
                    {
                        param_error_log += @"/Printer SN";
                    }

                    if (string.IsNullOrEmpty(pEndpoint))
                    {
                        param_error_log += @"/Endpoing";
                        // Only an empty endpoint counts toward COUNT_FAILED_GET_MQTT.
                        failed_count++;
                    }

                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] " + param_error_log + " is nothing", LogLevel.DEBUG);

                    // 取得済みかつ、失敗回数がオーバーしたら使わない
                    if (failed_count >= COUNT_FAILED_GET_MQTT)
                    {
                        // After 10 such rounds, a fresh certificate request is forced, because
                        // that request also returns the endpoint.
                        if (string.IsNullOrEmpty(pEndpoint))
                        {
                            is_certificated = false;
                            is_certificate_reset = true;
                        }
                    }
                }
                else
                {
                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Call native Pubsub function");

                    // コールバックを残すためにコアとは別にしている
                    int ret = _communication.StartPubSub(pAgentSN, pSN, pPrivateKeyPath, pCertificationPath, pEndpoint, localHostname, localPort, localUsername, localPassword);

                    // A zero return ends the loop and lets the task set NativeFinish.
                    if (ret == NATIVE_ERROR_SUCCESS)
                    {
                        break;
                    }
                    else
                    {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Error in PubSub. Ret: {ret}", LogLevel.INFO);

                        // Failures 1 to 10 raise the count from 0 to 10. The eleventh failure sees
                        // 10, resets the count and forces a new certificate request next round.
                        // Empty-endpoint rounds counted above also feed this total.
                        if (failed_count >= PUBSUB_RETRY_MAX)
                        {
                            failed_count = 0;
                            is_certificated = false;
                            is_certificate_reset = true;
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Error GetCert Mode. Ret: {ret}", LogLevel.INFO);
                        }
                        else
                        {
                            failed_count++;
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"[Pubsub] Error Native function call retry", LogLevel.DEBUG);
                        }
                    }

                    //ホスト名が名前解決できなかったら、落ちている状態なのでタイムアウト待機に移行する
                    if (_abortCallback.Invoke())
                    {
                        // When the abort callback returns true, the task stops retrying and sets
                        // NativeFinish.
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Abort Callback", LogLevel.INFO);
                        break;
                    }
                }

                // Every round that does not break waits a minute, including rounds with missing
                // parameters.
                Thread.Sleep(60000);
            }

            // Callers can poll NativeFinish to learn that the pub/sub loop has ended.
            _nativeFinish = true;
        }

        /// <summary>
        /// Pub/Sub 接続チェックタスク
        /// </summary>
        public bool CheckCommuniationIsDelay()
        {
            //使用していない

            return false;
        }

        /// <summary>
        /// 送信キューにエンキュー
        /// </summary>
        /// <param name="item">送信アイテム</param>
        /// <returns>送信要求を受け付けた場合 0 を返す</returns>
        public int SetSendQueue(SendItem item)
        {
            // Before Init there is no timer, so the item is rejected with -1 and not queued.
            if (_sendProcess == null)
            {
                return -1;
            }

            _sendQueue.Enqueue(item);
            // Setting Interval on a running System.Timers.Timer restarts its countdown, so a send
            // pass fires in about 1 ms instead of waiting for the poll.
            _sendProcess.Interval = 1;

            return 0;
        }

        /// <summary>
        /// 送信した実績のあるファイル(圧縮後)リストを読み込み
        /// </summary>
        public void LoadSendHistory()
        {
            if (_sendQueue == null)
            {
                return;
            }

            using (var cManager = ConfigManager.GetInstance())
            {
                List<QueueHistory> tmp_list = cManager.AppConfig.Communication.CommQueueFileHistory;

                // Each saved entry becomes a SendItem with its original SetDate, so the 240-hour
                // age limit counts from the first enqueue, not from the restart.
                if (tmp_list.Count != 0)
                {
                    foreach (QueueHistory item in tmp_list)
                    {
                        // The stored int is converted back with Enum.ToObject, which accepts any
                        // integer value.
                        SendItem s_item = new SendItem(item.Filename, item.Contents, (SendTarget)Enum.ToObject(typeof(SendTarget), item.Type), item.SetDate);
                        _sendQueue.Enqueue(s_item);
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Load-Queue: {item.Filename}(Date:{item.SetDate})", LogLevel.INFO);
                    }
                }

                // The history list is emptied in memory after loading; no file is written here.
                cManager.AppConfig.Communication.CommQueueFileHistory.Clear();
            }
        }

        /// <summary>
        /// 送信キューを保存
        /// </summary>
        private void SaveSendHistory()
        {
            List<QueueHistory> tmp_list = new List<QueueHistory>();

            // Drains the queue completely; non-EVENT items are only logged and then dropped.
            while (_sendQueue.TryDequeue(out SendItem item))
            {
                if (item.Type == SendTarget.EVENT)
                {
                    QueueHistory q_item = new QueueHistory();
                    q_item.Filename = item.FileName;
                    q_item.Type = (int)item.Type;
                    q_item.SetDate = item.SetDate;
                    q_item.Contents = item.Contents;

                    tmp_list.Add(q_item);
                }
                LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, $"Save-Queue: {item.FileName}(Save:{item.Type == SendTarget.EVENT})", LogLevel.INFO);
            }

            using (var cManager = ConfigManager.GetInstance())
            {
                // Replaces the whole history list, then writes the encrypted config file so the
                // next LoadSendHistory can restore the items.
                cManager.AppConfig.Communication.CommQueueFileHistory = tmp_list;
                cManager.WriteCryptedConfigFile(Path.GetConfigFile());
            }
        }

        #endregion
    }
}
