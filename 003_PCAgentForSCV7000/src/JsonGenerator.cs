/*
 * Builds the JSON documents the agent sends by running a list of JsonDataParser subclasses and
 * wrapping their output in common sections. Init must run after GetInstance to fill the parser
 * list. GenerateJson then rebuilds the Header, ServiceInfo, AgentInfo and device header sections
 * from configuration through MakeCommonJson. It asks each parser whose DataType flags overlap the
 * requested target, and whose CheckUpdate approves, for content, and sorts the results into an
 * event bucket and a periodic bucket. Each non-empty bucket becomes a string made of Header,
 * ServiceInfo, AgentInfo and a Devices array, and a result code tells whether anything was
 * produced.
 */
using static PCAgentForSCV7000.Common;
using Configuration;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// JSON文字列生成クラス
    /// </summary>
    class JsonGenerator
    {
        /// <summary> Jsonヘッダー </summary>
        public static readonly string JSON_OBJECT_HEADER = "Header";
        /// <summary> Jsonヘッダー・送信時間 </summary>
        public static readonly string JSON_KEY_SEND_TIME = "SendDateTime";
        /// <summary> Jsonエージェント情報 </summary>
        public static readonly string JSON_OBJECT_AGENT = "AgentInfo";
        /// <summary> Jsonエージェント情報・エージェントコード </summary>
        public static readonly string JSON_KEY_AGENT_CODE = "AgentCode";
        /// <summary> Jsonエージェント情報・エージェント種別ID </summary>
        public static readonly string JSON_KEY_AGENT_TYPE_ID = "AgentTypeID";
        /// <summary> Jsonエージェント情報・ホスト名 </summary>
        public static readonly string JSON_KEY_HOST_NAME = "HostName";
        /// <summary> Jsonエージェント情報・OS情報 </summary>
        public static readonly string JSON_OBJECT_OS_INFO = "OSInfo";
        /// <summary> Jsonエージェント情報・OS種別ID </summary>
        public static readonly string JSON_KEY_OS_TYPE_ID = "OSTypeID";
        /// <summary> Jsonエージェント情報・OSバージョン </summary>
        public static readonly string JSON_KEY_VERSION = "Version";
        /// <summary> Jsonエージェント情報・物理OSかフィジカルOSか識別するID </summary>
        public static readonly string JSON_KEY_PRODUCT_TYPE_ID = "ProductTypeID";
        /// <summary> Jsonエージェント情報・SP情報 </summary>
        public static readonly string JSON_KEY_SERVICE_PACK = "ServicePack";
        /// <summary> Jsonエージェント情報・エージェントバージョン </summary>
        public static readonly string JSON_KEY_AGENT_VERSION = "AgentVersion";
        /// <summary> Jsonサービス情報 </summary>
        public static readonly string JSON_OBJECT_SERVICE_INFO = "ServiceInfo";
        /// <summary> Jsonサービス情報・ユーザー識別コード </summary>
        public static readonly string JSON_KEY_USER_CODE = "UserCode";
        /// <summary> Jsonデバイスヘッダー情報 </summary>
        public static readonly string JSON_ARRAY_DEVICE = "Devices";
        /// <summary> JsonデバイスヘッダーObject </summary>
        public static readonly string JSON_OBJECT_DEVICE_HEADER = "DeviceSpecificInfo";
        /// <summary> Jsonデバイスヘッダー情報・メーカー名 </summary>
        public static readonly string JSON_KEY_MANUCAFTURERE = "Manufacturer";
        /// <summary> Jsonデバイスヘッダー情報・製品名 </summary>
        public static readonly string JSON_KEY_PRODUCT_NAME = "ProductName";
        /// <summary> Jsonデバイスヘッダー情報・デバイスID </summary>
        public static readonly string JSON_KEY_DEVICE_ID = "DeviceID";
        /// <summary> Jsonデバイスヘッダー情報・シリアルナンバー </summary>
        public static readonly string JSON_KEY_SERIAL_NUMBER = "SerialNumber";
        /// <summary> Jsonデバイスヘッダー情報・国ID </summary>
        public static readonly string JSON_KEY_COUNTRY_ID = "CountryID";
        /// <summary> Jsonデバイスヘッダー情報・地域ID </summary>
        public static readonly string JSON_KEY_REGION_ID = "RegionID";

        /// <summary> 成功(データ更新なし) </summary>
        public static readonly int SUCCESS_NO_UPDATE = 1;
        /// <summary> 成功 </summary>
        public static readonly int SUCCESS = 0;
        /// <summary> 失敗(引数不正) </summary>
        public static readonly int ERROR_PARAM = -1;
        /// <summary> 失敗(Jsonパース失敗) </summary>
        public static readonly int ERROR_FATAL = -9;
        /// <summary> 失敗(初期化失敗) </summary>
        public static readonly int ERROR_INIT = -10;

        /// <summary> インスタンス </summary>
        static private JsonGenerator _myObject = null;

        /// <summary>
        /// Parsers in the order Init adds them. GenerateJson walks them in this order, so when two
        /// parsers set the same scalar property in one merged object, the later parser's non-null
        /// value replaces the earlier one.
        /// </summary>
        private List<JsonDataParser> _jsonDataParser;

        /// <summary>
        /// Header section holding SendDateTime. It is null until the first MakeCommonJson call, is
        /// rebuilt on every GenerateJson call, and is placed in all output strings of that call.
        /// </summary>
        private JObject _jsonHeaderObjct;
        /// <summary>
        /// AgentInfo section with agent code, type, version, host name and the nested OSInfo
        /// object, built by MakeCommonJson.
        /// </summary>
        private JObject _jsonAgentInfoObject;
        /// <summary>
        /// DeviceSpecificInfo content that is added to every Devices entry of every output string.
        /// </summary>
        private JObject _jsonDeviceHeaderObject;
        /// <summary>
        /// ServiceInfo section carrying only the configured UserCode.
        /// </summary>
        private JObject _jsonServiceInfoObject;

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns></returns>
        public static JsonGenerator GetInstance()
        {
            // Creates the single instance on the first request; later calls return the same
            // object, whose parser list stays empty until Init is called.
            if (_myObject == null)
            {
                _myObject = new JsonGenerator();
            }

            return _myObject;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private JsonGenerator()
        {
            // Left empty until Init. A GenerateJson call that passes its checks before Init runs
            // no parser, so both buckets stay empty and it returns SUCCESS_NO_UPDATE.
            _jsonDataParser = new List<JsonDataParser>();

            _jsonHeaderObjct = null;
            _jsonAgentInfoObject = null;
            _jsonDeviceHeaderObject = null;
            _jsonServiceInfoObject = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns> 処理結果 </returns>
        public int Init()
        {
            // The flags passed to each parser decide which GenerateJson targets reach it, because
            // a target matches when it shares any bit. For example, a REAL_TIME request reaches
            // the hourly, daily and status parsers but not the start, end, job, cleaning or parts
            // parsers.
            _jsonDataParser.Add(new JsonParserStartUpData(DataType.APP_START));
            _jsonDataParser.Add(new JsonParserEndAppData(DataType.APP_END));
            _jsonDataParser.Add(new JsonParserHourPeriodicData(DataType.PERIODIC_HOUR | DataType.REAL_TIME));
            _jsonDataParser.Add(new JsonParserInkStatusData(DataType.PERIODIC_HOUR | DataType.REAL_TIME));
            _jsonDataParser.Add(new JsonParserInkSetData(DataType.PERIODIC_DAY | DataType.REAL_TIME)); 
            _jsonDataParser.Add(new JsonParserFWVersionData(DataType.PERIODIC_DAY | DataType.REAL_TIME));
            _jsonDataParser.Add(new JsonParserBasicSettingData(DataType.PERIODIC_DAY | DataType.REAL_TIME));
            _jsonDataParser.Add(new JsonParserPartsDay(DataType.PERIODIC_DAY | DataType.REAL_TIME));
            _jsonDataParser.Add(new JsonParserStatusData(DataType.NON_PERIODIC | DataType.REAL_TIME));

            // Only the job parser has its own Init step. If that step fails, ERROR_INIT is
            // returned, the nine parsers already added stay in the list, and the last three are
            // never added.
            JsonParserJobData newJsonParser = new JsonParserJobData(DataType.NON_PERIODIC);
            if (!newJsonParser.Init())
            {
                return ERROR_INIT;
            }

            _jsonDataParser.Add(newJsonParser); 
            _jsonDataParser.Add(new JsonParserCleaningData(DataType.NON_PERIODIC)); 
            _jsonDataParser.Add(new JsonParserParts(DataType.NON_PERIODIC));

            return SUCCESS;
        }

        /// <summary>
        /// Json文字列生成
        /// </summary>
        /// <param name="data">更新テーブルとそのデータ情報 </param>
        /// <param name="param">Json生成に必要な情報(必須でない場合にはnull可)</param>
        /// <param name="target">生成対象</param>
        /// <param name="jsonReadTimeStr">ゲートウェイ応答として返却するためのJson文字列</param>
        /// <param name="jsonEventStr">ゲートウェイから送信するイベントのJson文字列</param>
        /// <param name="jsonPeriodicStr">ゲートウェイから送信する定期通知のJson文字列</param>
        /// <returns> 処理結果 </returns>
        public int GenerateJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> param, DataType target, out string jsonReadTimeStr, out string jsonEventStr, out string jsonPeriodicStr)
        {
            // Outputs start as null, so every early return, and every bucket that stays empty,
            // hands null back to the caller.
            jsonReadTimeStr = null;
            jsonEventStr = null;
            jsonPeriodicStr = null;

            //共通ヘッダー部作成
            using (ConfigManager config = ConfigManager.GetInstance())
            {
                // The marker key tells JsonParserJobData to send job names. param is the caller's
                // dictionary, so the key stays in it after the call, and Dictionary.Add throws if
                // the key is already present; this happens outside the try block below, so that
                // exception reaches the caller.
                if (config.AppConfig.Common.JobNameSend)
                {
                    if (param == null)
                    {
                        param = new Dictionary<string, string>();
                    }
                    param.Add(JsonParserJobData.JOB_NAME_SEND, null);
                }
                // Missing AgentCode or SerialNumber aborts the call with ERROR_PARAM before any
                // parser runs.
                if (!MakeCommonJson(config.AppConfig.JsonHeader))
                {
                    return ERROR_PARAM;
                }
            }

            // 引数チェック
            switch (target)
            {
                case DataType.APP_START:
                case DataType.APP_END:
                    // データ、引数無しを許可
                    break;

                // A param created above for the job-name marker counts here, so with that setting
                // on, a call with null data still passes this check.
                default:
                    // データ、引数両方無しを拒否
                    if (data == null && param == null)
                    {
                        return ERROR_PARAM;
                    }
                    break;
            }

            // 差分がない場合もデータ作成させる為に処理する
            if (target == DataType.REAL_TIME)
            {
                // Only the key is added, with a null value, so its presence is the signal to the
                // parsers. Dictionary.Add throws if the caller's param already holds this key.
                if (param == null)
                {
                    param = new Dictionary<string, string>();
                }
                param.Add(JsonDataParser.REALTIME_DATA_MODE, null);
            }

            // Json生成
            List<JObject> listJsonNoPeriodic = new List<JObject>();
            List<JObject> listJsonEvent = new List<JObject>();
            JObject jsonPeriodic = new JObject();

            try
            {
                // Each parser is tried once, in list order. MakeJson's return code is not
                // examined; only whether it produced any objects decides whether its output is
                // used.
                for (int loopCounter = 0; loopCounter < _jsonDataParser.Count; ++loopCounter)
                {
                    // 項目の起動イベントを持っていればデータ解析開始
                    if ((target & _jsonDataParser[loopCounter].Type) != 0 &&
                        _jsonDataParser[loopCounter].CheckUpdate(data, param))
                    {
                        JObject[] contentJson = null;
                        _jsonDataParser[loopCounter].MakeJson(data, param, out contentJson);
                        if( contentJson == null || contentJson.Length == 0)
                        {
                            continue;
                        }

                        // Routing goes by the parser's own flags, not by the target. Any parser
                        // carrying APP_START, APP_END or NON_PERIODIC feeds the event bucket, so
                        // the status parser's output is an event even when requested as REAL_TIME,
                        // while the hourly and daily parsers feed the periodic object.
                        if ((_jsonDataParser[loopCounter].Type & DataType.APP_START) != 0 ||
                            (_jsonDataParser[loopCounter].Type & DataType.APP_END) != 0 ||
                            (_jsonDataParser[loopCounter].Type & DataType.NON_PERIODIC) != 0)
                        {
                            // Event objects are merged by position, so element j from every parser
                            // lands in slot j. Example: parser A returns 2 objects and parser B
                            // returns 3; after A the list has 2 slots, B's upNum is 3 - 2 = 1, one
                            // slot is added, and B's objects merge into slots 0, 1 and 2.
                            int upNum = contentJson.Length - listJsonEvent.Count;

                            if (upNum > 0)
                            {
                                for (int cnt = 0; cnt < upNum; cnt++)
                                {
                                    listJsonEvent.Add(new JObject());
                                }
                            }

                            for (int j = 0; j < contentJson.Length; j++)
                            {
                                listJsonEvent[j].Merge(contentJson[j], new JsonMergeSettings
                                {
                                    MergeArrayHandling = MergeArrayHandling.Merge
                                });
                            }
                        }
                        else if ((_jsonDataParser[loopCounter].Type & DataType.PERIODIC_DAY) != 0 ||
                                 (_jsonDataParser[loopCounter].Type & DataType.PERIODIC_HOUR) != 0)
                        {
                            // Periodic output is a single object. Only the first element of each
                            // parser's array is merged, and any further elements are dropped.
                            jsonPeriodic.Merge(contentJson[0], new JsonMergeSettings
                            {
                                MergeArrayHandling = MergeArrayHandling.Merge
                            });
                        }
                        else
                        {
                            // Reached only for a parser whose flags hold none of the five routing
                            // bits; its content is logged about and discarded.
                            LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                                "Invalid DataType format = " + _jsonDataParser[loopCounter].Type, LogLevel.Level1);
                        }
                    }
                }

                // Remove comes before Add because JObject.Add throws on an existing key.
                // SendDateTime is refreshed here to the moment the parser output has been
                // assembled, replacing the value MakeCommonJson set before the parsers ran.
                _jsonHeaderObjct.Remove(JSON_KEY_SEND_TIME);
                _jsonHeaderObjct.Add(JSON_KEY_SEND_TIME, new JValue(Common.Convert.ConvertDatetimeToUTCString(DateTime.Now)));

                // Set when any output string is produced; it decides between returning SUCCESS and
                // SUCCESS_NO_UPDATE.
                bool mergeFlag = false;

                // ReadTimeJsonの結合
                if( listJsonNoPeriodic.Count != 0 )
                {
                    int foundCnt = 0;
                    JArray jsonArray = new JArray();

                    foreach (JObject obj in listJsonNoPeriodic)
                    {
                        if (obj.Count == 0)
                        {
                            continue;
                        }
                        JObject forMerge = new JObject();
                        forMerge.Add(JSON_OBJECT_DEVICE_HEADER, _jsonDeviceHeaderObject);
                        forMerge.Merge(obj, new JsonMergeSettings
                        {
                            MergeArrayHandling = MergeArrayHandling.Merge
                        });

                        jsonArray.Add(forMerge);
                        foundCnt++;
                    }
                    if (foundCnt != 0)
                    {
                        JObject jsonMerged = new JObject();
                        jsonMerged.Add(JSON_OBJECT_HEADER, _jsonHeaderObjct);
                        jsonMerged.Add(JSON_OBJECT_SERVICE_INFO, _jsonServiceInfoObject);
                        jsonMerged.Add(JSON_OBJECT_AGENT, _jsonAgentInfoObject);
                        jsonMerged.Add(JSON_ARRAY_DEVICE, jsonArray);
                        jsonReadTimeStr = jsonMerged.ToString();

                        mergeFlag = true;
                    }
                }

                // イベントJsonの結合
                if (listJsonEvent.Count != 0)
                {
                    int foundCnt = 0;
                    JObject jsonMerged = new JObject();
                    JArray jsonArray = new JArray();

                    // Empty slots are skipped. Each remaining slot becomes one Devices entry that
                    // starts with DeviceSpecificInfo and then takes in that slot's merged parser
                    // properties.
                    foreach (JObject obj in listJsonEvent)
                    {
                        if (obj.Count == 0)
                        {
                            continue;
                        }
                        JObject forMerge = new JObject();
                        forMerge.Add(JSON_OBJECT_DEVICE_HEADER, _jsonDeviceHeaderObject);
                        forMerge.Merge(obj, new JsonMergeSettings
                        {
                            MergeArrayHandling = MergeArrayHandling.Merge
                        });

                        jsonArray.Add(forMerge);
                        foundCnt++;
                    }
                    // If every slot was empty, jsonEventStr stays null and this bucket does not
                    // count as an update.
                    if (foundCnt != 0)
                    {
                        jsonMerged.Add(JSON_OBJECT_HEADER, _jsonHeaderObjct);
                        jsonMerged.Add(JSON_OBJECT_SERVICE_INFO, _jsonServiceInfoObject);
                        jsonMerged.Add(JSON_OBJECT_AGENT, _jsonAgentInfoObject);
                        jsonMerged.Add(JSON_ARRAY_DEVICE, jsonArray);
                        jsonEventStr = jsonMerged.ToString();

                        mergeFlag = true;
                    }
                }

                // 定期通知Jsonの結合
                if ( jsonPeriodic.Count != 0)
                {
                    // Periodic data always yields exactly one Devices entry. Here
                    // DeviceSpecificInfo is added after the parser properties, so JObject.Add
                    // throws, ending in ERROR_FATAL, if a parser already supplied that key.
                    jsonPeriodic.Add(JSON_OBJECT_DEVICE_HEADER, _jsonDeviceHeaderObject);

                    // ヘッダとくっつける
                    JArray jsonArray = new JArray();
                    jsonArray.Add(jsonPeriodic);

                    JObject jsonMerged = new JObject();
                    jsonMerged.Add(JSON_OBJECT_HEADER, _jsonHeaderObjct);
                    jsonMerged.Add(JSON_OBJECT_SERVICE_INFO, _jsonServiceInfoObject);
                    jsonMerged.Add(JSON_OBJECT_AGENT, _jsonAgentInfoObject);
                    jsonMerged.Add(JSON_ARRAY_DEVICE, jsonArray);
                    jsonPeriodicStr = jsonMerged.ToString();

                    mergeFlag = true;
                }

                // 何も更新が無かったので送らない
                if (!mergeFlag)
                {
                    // All outputs are still null at this point because no bucket produced content.
                    return SUCCESS_NO_UPDATE;
                }
            }
            catch (Exception ex)
            {
                // Any exception from a parser or from building the strings ends here. Strings
                // assigned earlier in the block are not cleared; for example, jsonEventStr keeps
                // its value if the periodic block then fails.
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Fatal. Failed to make json -> " + ex.Message, LogLevel.Level2);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }

        /// <summary>
        /// 共通Json作成処理
        /// </summary>
        /// <param name="param"> 共通JSON情報 </param>
        /// <returns>true成功、false失敗</returns>
        private bool MakeCommonJson(JsonDataHeader param)
        {
            // Every output embeds both identifiers. If either is missing, GenerateJson returns
            // ERROR_PARAM, and the header objects from the previous call stay in the fields
            // because they are only replaced below.
            if (String.IsNullOrEmpty(param.AgentCode) || String.IsNullOrEmpty(param.SerialNumber))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "AgentCode or SerialNumber is nothing.", LogLevel.Level2);
                return false;
            }

            _jsonHeaderObjct = new JObject();
            _jsonHeaderObjct.Add(JSON_KEY_SEND_TIME, new JValue(Common.Convert.ConvertDatetimeToUTCString(DateTime.Now)));

            _jsonServiceInfoObject = new JObject();
            _jsonServiceInfoObject.Add(JSON_KEY_USER_CODE, new JValue(param.UserCode));

            _jsonAgentInfoObject = new JObject();
            _jsonAgentInfoObject.Add(JSON_KEY_AGENT_CODE, new JValue(param.AgentCode));
            _jsonAgentInfoObject.Add(JSON_KEY_AGENT_TYPE_ID, new JValue(param.AgentTypeID));
            _jsonAgentInfoObject.Add(JSON_KEY_AGENT_VERSION, new JValue(param.AgentVersion));
            string hostName = "";
            try
            {
                // A failure to read the host name is logged, and the empty string is sent instead,
                // so header building still succeeds.
                hostName = Dns.GetHostName();
            }
            catch (Exception ex)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "GetHostName() Error. Message:" + ex.Message, LogLevel.Level1);
            }
            _jsonAgentInfoObject.Add(JSON_KEY_HOST_NAME, new JValue(hostName));

            JObject osInfoObject = new JObject();
            // OSTypeID is always sent as the fixed long value 0, whatever the configuration holds.
            osInfoObject.Add(JSON_KEY_OS_TYPE_ID, new JValue(0L));
            osInfoObject.Add(JSON_KEY_VERSION, new JValue(param.OSVersion));
            // ServicePack is left out entirely, rather than sent empty, when the configuration has
            // no value for it.
            if (!String.IsNullOrEmpty(param.OSServicePack))
            {
                osInfoObject.Add(JSON_KEY_SERVICE_PACK, new JValue(param.OSServicePack));
            }
            _jsonAgentInfoObject.Add("OSInfo", osInfoObject);

            _jsonDeviceHeaderObject = new JObject();
            _jsonDeviceHeaderObject.Add("Manufacturer", new JValue(param.Manufacturer));
            // ModelName fills both DeviceID and ProductName; Manufacturer and SerialNumber come
            // straight from configuration.
            _jsonDeviceHeaderObject.Add("DeviceID", new JValue(param.ModelName));
            _jsonDeviceHeaderObject.Add("ProductName", new JValue(param.ModelName));
            _jsonDeviceHeaderObject.Add("SerialNumber", new JValue(param.SerialNumber));

            return true;
        }
    }
}
