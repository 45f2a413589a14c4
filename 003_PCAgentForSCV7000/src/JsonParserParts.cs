/*
 * Turns spare-part exchange rows and the total CR pass count read from the database into
 * maintenance JSON messages. MakeJson first loads the parts rows into _partsDictionary, keyed by
 * part ID. It then builds three message lists: counter-reset entries for service parts,
 * lifetime-reached entries for parts past their exchange limit, and user-cleaning entries for
 * U01–U05. Send history kept in the configuration is read at the start and used to decide which
 * entries are new. That history is the last check time, the lifetime send flags and the last
 * change date per part. It is written back after the lists are built, and the three lists are
 * merged index by index into the returned array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using static PCAgentForSCV7000.Common;
using Configuration;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// Keeps state between its own methods: ConvertDBInfoToDictionary refills _partsDictionary on
    /// each MakeJson call, and the three Get… methods then sort and read those same lists.
    /// </summary>
    class JsonParserParts : JsonDataParser
    {
        private static readonly string JSON_OBJECT_MAINTENANCEINFO = "MaintenanceInfo";
        private static readonly string JSON_COUNTER_PARTS_INFO = "CounterResetInfo";
        private static readonly string JSON_KEY_PARTS_ID = "PartID";
        private static readonly string JSON_KEY_COUNT = "Count";
        private static readonly string JSON_KEY_DATETIME = "DateTime";
        private static readonly string JSON_LIFETIME_REACHED_INFO = "LifetimeReachedInfo";
        private static readonly string JSON_ARRAY_USER_CLEANING_START = "UserCleaningStart";
        private static readonly string JSON_KEY_POSITION = "Position";
        private static readonly string JSON_KEY_CR_PASSCOUNT = "CRPassCount";

        // DBのカラム名
        private static readonly string COLUMN_NAME_SPARE_PARTS = "spare_parts_id";
        private static readonly string COLUMN_NAME_CHANGE_DATETIME = "changed_datetime";
        private static readonly string COLUMN_NAME_HEAD_ID = "dedicated_id";
        private static readonly string COLUMN_NAME = "relate_component_parts";
        private static readonly string COLUMN_LIMIT = "recommended_exchange";
        private static readonly string COLUMN_LIMIT_UNIT = "exchange_value_unit";
        private static readonly string COLUMN_REASON = "reason";
        private static readonly string COLUMN_COUNTER_VALUE = "counter_value";
        private static readonly string COLUMN_COUNTER_UNIT = "counter_unit";
        /// <summary>
        /// This usage_info column holds the total CR pass count, which is copied into every
        /// UserCleaningStart entry.
        /// </summary>
        private static readonly string COLUMN_NAME_CRPASS = "total_cr_passes";

        private static readonly int COUNTER_TYPE_DAY = 1;
        /// <summary>
        /// MakeJson compares these against the values in JsonParserPartsDay._lifePartsDictionary;
        /// only COUNTER_TYPE_OTHER is tested directly, and every other value goes to the
        /// day-difference branch.
        /// </summary>
        private static readonly int COUNTER_TYPE_OTHER = 2;

        // 部品データ
        private Dictionary<string, List<PartsData>> _partsDictionary = new Dictionary<string, List<PartsData>>();

        //メンテナンス部品データ
        public static Dictionary<string, int> _userMaintenancePartsPositionList = new Dictionary<string, int>(
            new Dictionary<string, int>
            {
                { "U01", 5}, { "U02", 6}, { "U03", 7}, { "U04", 8}, { "U05", 9},
        });

        // 対象Parts配列
        private List<string> _lifetimePartsList = new List<string>
        {
            "M01", "M02", "M03", "M04", "M05", "M06", "M07", "M08", "M09", "M10", "M11", "M12",
            "U01", "U02", "U03", "U04", "U05"
        };

        //メンテナンス定期部品
        //最終変更日は部品寿命とメンテナンス部品で別々に管理する必要があるため、メンテナンス定期部品は部品寿命リストから除外するためのリストを用意
        private List<string> _userMaintenancePartsList = new List<string>
        {
            "U01", "U02", "U03", "U04", "U05"
        };

        /// <summary>
        /// JSONパーサーパーツクラス
        /// </summary>
        /// <param name="type">データタイプ</param>
        public JsonParserParts(DataType type)
            : base(type)
        {
        }

        /// <summary>
        /// データ更新できるかチェック。Makejsonを呼ぶ前にかならずこれをよぶこと
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="extraParam">その他情報</param>
        /// <returns>チェック結果</returns>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            // Passes only extraParam to the shared base check; the data argument is not inspected
            // here.
            return CommonCheckUpdate(extraParam);
        }

        /// <summary>
        /// Json形式にする
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="extraParam">その他情報</param>
        /// <param name="contents">Jsonコンテンツ</param>
        /// <returns>エラーコード</returns>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            // 戻値設定（エラー）
            contents = null;

            // contents was already set to null, so it stays null on this and every other error
            // return.
            if (data == null)
            {
                return ERROR_PARAM;
            }
            // Declared outside the try because the write-back after the try stores whatever these
            // hold at that point.
            Dictionary<string, PartsSendList> lifetimePartsSendCommon = null;
            Dictionary<string, DateTime> lastChangedDatePartsSendCommon = null;
            try
            {
                object[] dataParts = null;
                int _passCounter;
                DateTime _lastCheckDatetime;
                // パーツ情報DBから抽出したデータから形式を取り出す
                Dictionary<string, List<PartsData>> partsDictionary;

                // Both spare_parts_info and usage_info are required; a missing table returns
                // ERROR_NO_TARGET_OBJECT before any history is read or written.
                if (!data.ContainsKey(GatewayTable.spare_parts_info))
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                if (data[GatewayTable.spare_parts_info].Length < 0)
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                dataParts = data[GatewayTable.spare_parts_info];

                _passCounter = 0;
                if (!data.ContainsKey(GatewayTable.usage_info))
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                // An empty usage_info array also fails, because only its first row is read, for
                // the CR pass total.
                if (data[GatewayTable.usage_info].Length == 0)
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                // A first row of another type throws here, and the outer catch turns that into
                // ERROR_FATAL.
                DBDataFormatUsageInfo dataUsage = (DBDataFormatUsageInfo)data[GatewayTable.usage_info][0];
                int totalCRPasses = -1;
                // If the pass count column can't be read, the error is logged and
                // ERROR_DB_INVALID_DATA is returned, again before any history changes.
                if (!dataUsage.FindValue(COLUMN_NAME_CRPASS, ref totalCRPasses))
                {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_CRPASS, LogLevel.Error);
                    return ERROR_DB_INVALID_DATA;
                }
                _passCounter = totalCRPasses;
                // This must run before the Get… calls below, since they all read _partsDictionary;
                // its return value is not used.
                ConvertDBInfoToDictionary(dataParts);
                _lastCheckDatetime = new DateTime(0);
                // The three history values read here are updated by the steps below through ref
                // parameters and are stored back after the try.
                using (ConfigManager cmnManager = ConfigManager.GetInstance())
                {
                    _lastCheckDatetime = cmnManager.AppConfig.JsonDataHistory.LastPartsCounterCheck;
                    lifetimePartsSendCommon = cmnManager.AppConfig.JsonDataHistory.LifetimePartsSendList;
                    lastChangedDatePartsSendCommon = cmnManager.AppConfig.JsonDataHistory.LastChangeDatePartsSendList;
                }
                // Each list comes back sorted newest first, so [0] is the latest exchange and [1]
                // the one before it.
                partsDictionary = GetServicePartsCounterChangeData();

                List<JObject> messageList = new List<JObject>();
                // サービス用の部品交換データを作る
                try
                {
                    // The try wraps the whole loop, so an exception on one part skips the rest of
                    // the counter list. MakeJson still goes on to the lifetime and cleaning lists.
                    foreach (var item in partsDictionary)
                    {
                        // A part needs at least two records, so the latest can be compared with
                        // the previous one. With a single record it produces no counter message,
                        // and its stored change date is not touched here.
                        if (item.Value.Count >= 2)
                        {
                            string currentChangeDate = "";
                            PartsData targetParts = item.Value[0];
                            PartsData anotherParts = item.Value[1];
                            // Returns true only for non-user parts whose latest change falls on a
                            // later calendar day than the stored date, or that have no stored
                            // date. In either case it records the new date as a side effect.
                            if (ServicePartsCheckChangeDate(item, ref lastChangedDatePartsSendCommon))
                            {
                                JObject partsData = new JObject();
                                partsData.Add(JSON_KEY_PARTS_ID, new JValue(PartsIdDefinition.PartsIdConverter[item.Key]));
                                // Head exchange IDs report the whole days between the two newest
                                // records under CounterResetInfo.
                                if (JsonParserPartsDay._headPartsDateTimeList.Contains(item.Key)) //ヘッド交換
                                {
                                    currentChangeDate = Common.Convert.ConvertDatetimeToUTCString(targetParts.ChangeDateTimeObj);
                                    JObject content01_head = new JObject();
                                    // The cast truncates toward zero, so a gap of 14.9 days
                                    // reports 14, and records on the same day give 0.
                                    int days = (int)(targetParts.ChangeDateTimeObj - anotherParts.ChangeDateTimeObj).TotalDays;
                                    content01_head.Add(JSON_KEY_PARTS_ID, new JValue(PartsIdDefinition.PartsIdConverter[item.Key]));
                                    content01_head.Add(JSON_KEY_COUNT, new JValue(days));
                                    content01_head.Add(JSON_KEY_DATETIME, new JValue(currentChangeDate));
                                    JObject rootObject = new JObject();
                                    JObject mainObj = new JObject();

                                    mainObj.Add(JSON_COUNTER_PARTS_INFO, new JObject(content01_head));
                                    rootObject.Add(JSON_OBJECT_MAINTENANCEINFO, new JObject(mainObj));
                                    messageList.Add(rootObject);
                                }
                                else
                                {
                                    // Count-type parts report the counter value of the previous
                                    // record ([1]), not that of the latest one.
                                    if (JsonParserPartsDay._lifePartsDictionary[item.Key] == JsonParserParts.COUNTER_TYPE_OTHER) //カウント取得
                                    {
                                        partsData.Add(JSON_KEY_COUNT, new JValue(anotherParts.CounterValue));
                                    }
                                    else //日にち計算
                                    {
                                        // Day-type parts use the same truncated day difference
                                        // between the two newest records as the head branch.
                                        int days = (int)(targetParts.ChangeDateTimeObj - anotherParts.ChangeDateTimeObj).TotalDays;
                                        partsData.Add(JSON_KEY_COUNT, new JValue(days));
                                    }
                                    // The reported DateTime is always the latest exchange time,
                                    // converted to a UTC string.
                                    currentChangeDate = Common.Convert.ConvertDatetimeToUTCString(targetParts.ChangeDateTimeObj);
                                    partsData.Add(JSON_KEY_DATETIME, new JValue(currentChangeDate));
                                    JObject rootObject = new JObject();
                                    JObject mainObj = new JObject();

                                    mainObj.Add(JSON_COUNTER_PARTS_INFO, new JObject(partsData));
                                    rootObject.Add(JSON_OBJECT_MAINTENANCEINFO, new JObject(mainObj));
                                    messageList.Add(rootObject);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, Gateway.Log.LogLevel.Error);
                }

                // 寿命切れパーツのデータを作る
                var lifetimeDeviceList = GetLifetimeServicePartsData();
                // Collects one LifetimeReachedInfo message per part that is found to be expired
                // and not yet sent.
                List<JObject> messageDictionary = new List<JObject>();
                // Parts changed on or after the calendar day of the last check are reset to
                // unsent. The return value counts all lifetime parts that have records, changed or
                // not, so zero skips the expiry check entirely.
                int totalCountTypeParts = UpdateNewChangedParts(lifetimeDeviceList, _lastCheckDatetime, ref lifetimePartsSendCommon);
                if (totalCountTypeParts > 0)
                {
                    // 寿命切れをチェック
                    try
                    {
                        // Walks every ID in the stored send history; only entries whose Sended
                        // flag is still false are checked against their newest record.
                        foreach (string lifetimeId in lifetimePartsSendCommon.Keys)
                        {
                            if (lifetimePartsSendCommon[lifetimeId].Sended == false)
                            {
                                int remainingDay = 0;
                                PartsData tgtPart = lifetimeDeviceList[lifetimeId][0]; // 交換日時最終値として送信は最新の値を常に送信。何度送信しても良いので、記録に残らない「送信済み（状態）」になったのちの値を送らなければ良い。
                                // CheckPartsLifeTime decides whether the part has expired; only
                                // STATUS_END produces a message, and remainingDay is not used
                                // here.
                                if (JsonParserPartsDay.CheckPartsLifeTime(tgtPart.ChangeDateTimeObj, tgtPart.ExchangeLimit, tgtPart.ExchangeLimitUnit, out remainingDay) == JsonParserPartsDay.STATUS_END)
                                {
                                    JObject lifeLimitInfo = new JObject();
                                    lifeLimitInfo.Add(JSON_KEY_PARTS_ID, new JValue(PartsIdDefinition.PartsIdConverter[lifetimeId]));
                                    // The reported time is the computed expiry, not the change
                                    // time. For example, a limit of 2 in "month" reports the
                                    // change time plus 60 days.
                                    DateTime plimitedDatetime = CalcExpiredDateTime(tgtPart.ChangeDateTimeObj, tgtPart.ExchangeLimit, tgtPart.ExchangeLimitUnit);
                                    string expireDatetime = Common.Convert.ConvertDatetimeToUTCString(plimitedDatetime);
                                    lifeLimitInfo.Add(JSON_KEY_DATETIME, new JValue(expireDatetime));
                                    JObject rootObject = new JObject();
                                    JObject mainObj = new JObject();
                                    mainObj.Add(JSON_LIFETIME_REACHED_INFO, new JObject(lifeLimitInfo));
                                    rootObject.Add(JSON_OBJECT_MAINTENANCEINFO, new JObject(mainObj));
                                    messageDictionary.Add(rootObject);
                                    // Set after the message is built, so later runs skip this part
                                    // until UpdateNewChangedParts replaces its entry after a newer
                                    // exchange.
                                    lifetimePartsSendCommon[lifetimeId].Sended = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, Gateway.Log.LogLevel.Error);
                    }
                }

                // ユーザメンテナンス定期部品のデータを作る
                var userMaintenanceDeviceList = GetUserMaintenacePartsData();
                // Unlike the other two lists, each entry is wrapped as MaintenanceInfo →
                // UserCleaningStart directly, with no separate parts ID field.
                List<JObject> userMaintenancePartsMessageDictionary = new List<JObject>();
                try
                {
                    foreach (var item in userMaintenanceDeviceList)
                    {
                        if (item.Value.Count >= 2)
                        {
                            string currentChangeDate = "";
                            // Only U01–U05 pass this check, and only when their latest change
                            // falls on a later day than the stored date, or when no date is stored
                            // yet.
                            if (UserPartsCheckChangeDate(item, ref lastChangedDatePartsSendCommon))
                            {
                                JObject rootObject = new JObject();
                                currentChangeDate = Common.Convert.ConvertDatetimeToUTCString(item.Value[0].ChangeDateTimeObj);
                                rootObject.Add(JSON_KEY_DATETIME, new JValue(currentChangeDate));
                                // The lookup cannot miss, because userMaintenanceDeviceList only
                                // holds IDs from _userMaintenancePartsList, and those are all keys
                                // of this map.
                                rootObject.Add(JSON_KEY_POSITION, new JValue(_userMaintenancePartsPositionList[item.Key]));//交換一覧 5~9がメンテナンス部品
                                // Every cleaning entry carries the same total CR pass count that
                                // was read from usage_info.
                                rootObject.Add(JSON_KEY_CR_PASSCOUNT, new JValue(_passCounter));
                                JObject cleaningObj = new JObject();
                                JObject mainObj = new JObject();
                                cleaningObj.Add(JSON_ARRAY_USER_CLEANING_START, new JObject(rootObject));
                                mainObj.Add(JSON_OBJECT_MAINTENANCEINFO, new JObject(cleaningObj));
                                userMaintenancePartsMessageDictionary.Add(mainObj);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, Gateway.Log.LogLevel.Error);
                }
                //結合して送信する

                List<JObject> finishList = new List<JObject>();
                // Combines the i-th entry of each list into one object, so the output is as long
                // as the longest list. For example, 2 counter, 1 lifetime and 3 cleaning messages
                // give 3 objects, and the first holds one of each.
                for (int i = 0; messageList.Count > i || messageDictionary.Count > i || userMaintenancePartsMessageDictionary.Count > i; i++)
                {
                    JObject object_data = new JObject();
                    if (messageList.Count > i)
                    {
                        // All three message shapes share the MaintenanceInfo root, and Merge
                        // combines nested objects. That lets one object carry CounterResetInfo,
                        // LifetimeReachedInfo and UserCleaningStart side by side.
                        object_data.Merge(messageList[i], new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });
                    }
                    if (messageDictionary.Count > i)
                    {
                        object_data.Merge(messageDictionary[i], new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });
                    }
                    if (userMaintenancePartsMessageDictionary.Count > i)
                    {
                        object_data.Merge(userMaintenancePartsMessageDictionary[i], new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });
                    }
                    finishList.Add(object_data);
                }
                // With no messages, contents stays null while SUCCESS is still returned and the
                // history is still saved.
                if (finishList.Count > 0)
                {
                    contents = finishList.ToArray();
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, Gateway.Log.LogLevel.Error);
                // This fatal path returns before the write-back below, so the configuration
                // assignments there are skipped.
                return ERROR_FATAL;
            }
            using (ConfigManager cmnManager = ConfigManager.GetInstance())
            {
                // The next run's UpdateNewChangedParts compares this time by calendar day only.
                cmnManager.AppConfig.JsonDataHistory.LastPartsCounterCheck = DateTime.Now;
                cmnManager.AppConfig.JsonDataHistory.LifetimePartsSendList = lifetimePartsSendCommon;
                cmnManager.AppConfig.JsonDataHistory.LastChangeDatePartsSendList = lastChangedDatePartsSendCommon;
            }
            return SUCCESS;
        }
        /// <summary>
        /// DB取得データからパーツリストを作る
        /// </summary>
        /// <param name="data">DBデータ</param>
        /// <returns></returns>
        private int ConvertDBInfoToDictionary(object[] data)
        {
            // Cleared first so that each MakeJson call sees only the rows passed in this time.
            _partsDictionary.Clear();
            int result = 0;
            // Every element is cast to DBDataFormatSparePartsInfo. A row is skipped without
            // logging if any column is missing, if the ID, change time or parts name is empty, or
            // if the time can't be parsed.
            foreach (DBDataFormatSparePartsInfo info in data)
            {
                string id = "";
                // パーツIDを取得
                if (!info.FindValue(COLUMN_NAME_SPARE_PARTS, ref id) || string.IsNullOrEmpty(id))
                {
                    // 見つからなかったら処理しない
                    continue;
                }
                string tStamp = "";
                // 変更日時を取得
                if (!info.FindValue(COLUMN_NAME_CHANGE_DATETIME, ref tStamp) || string.IsNullOrEmpty(tStamp))
                {
                    continue;
                }
                DateTime changedDatetime = new DateTime(0);
                try
                {
                    // Parses with the invariant culture against the ISO 8601 format list of
                    // Connector; a parse failure skips only this row.
                    changedDatetime = DateTime.ParseExact(tStamp, Connector.ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
                catch (Exception)
                {
                    continue;
                }
                // ヘッドのIDを取得
                string dedicatedId = "";
                // Unlike the ID, time and name, an empty dedicated ID is accepted, as long as the
                // column is present.
                if (!info.FindValue(COLUMN_NAME_HEAD_ID, ref dedicatedId))
                {
                    continue;
                }
                // パーツ名を取得
                string partsName = "";
                if (!info.FindValue(COLUMN_NAME, ref partsName) || string.IsNullOrEmpty(partsName))
                {
                    continue;
                }
                // 交換リミットを取得
                int limit = 0;
                if (!info.FindValue(COLUMN_LIMIT, ref limit))
                {
                    continue;
                }
                // 交換リミット単位を取得
                string limitUnit = "month";
                // The "month" preset is only a starting value, because a row without this column
                // is skipped anyway.
                if (!info.FindValue(COLUMN_LIMIT_UNIT, ref limitUnit))
                {
                    continue;
                }
                // 交換理由の取得
                string reason = null;
                if (!info.FindValue(COLUMN_REASON, ref reason))
                {
                    continue;
                }
                // カウンタ値
                double counterValue = -1;
                // カウンタ値単位
                string counterUnit = null;
                // Both the counter value and its unit must be present; if either is missing, the
                // row is dropped.
                if (!info.FindValue(COLUMN_COUNTER_VALUE, ref counterValue) || !info.FindValue(COLUMN_COUNTER_UNIT, ref counterUnit))
                {
                    continue;
                }
                // Rows are appended in database order; the newest-first sort happens later, in the
                // Get… methods.
                if (_partsDictionary.ContainsKey(id))
                {
                    _partsDictionary[id].Add(new PartsData(tStamp, changedDatetime, dedicatedId, partsName, limit, limitUnit, reason, counterValue, counterUnit));
                }
                else
                {
                    List<PartsData> propertyList = new List<PartsData>
                    {
                        new PartsData(tStamp, changedDatetime, dedicatedId, partsName, limit, limitUnit, reason, counterValue, counterUnit)
                    };
                    _partsDictionary.Add(id, propertyList);
                }
                //ヘッド交換位置だったら、もうひとつ作る
                if (JsonParserPartsDay._headPartsChangeList.ContainsKey(id))
                {
                    // A head exchange record is also added to the list of its counterpart ID from
                    // JsonParserPartsDay._headPartsChangeList. As a result, the counterpart's list
                    // holds this exchange as well as its own.
                    string anotherCounterPartsId = JsonParserPartsDay._headPartsChangeList[id].AnotherCounterPartsId;
                    if (_partsDictionary.ContainsKey(anotherCounterPartsId))
                    {
                        _partsDictionary[anotherCounterPartsId].Add(new PartsData(tStamp, changedDatetime, dedicatedId, partsName, limit, limitUnit, reason, counterValue, counterUnit));
                    }
                    else
                    {
                        List<PartsData> propertyList = new List<PartsData>
                    {
                        new PartsData(tStamp, changedDatetime, dedicatedId, partsName, limit, limitUnit, reason, counterValue, counterUnit)
                    };
                        _partsDictionary.Add(anotherCounterPartsId, propertyList);
                    }
                }

            }
            // result is never changed, so this returns 0 in every case.
            return result;
        }

        /// <summary>
        /// サービス用の部品の変更をチェックする
        /// </summary>
        /// <param name="partData">部品データ</param>
        /// <param name="lastChangeDatePartsSendCommon">最終送信日時</param>
        /// <returns></returns>
        private bool ServicePartsCheckChangeDate(KeyValuePair<string, List<PartsData>> partData, ref Dictionary<string, DateTime> lastChangeDatePartsSendCommon)
        {
            bool bResult = false;
            //メンテナンス用部品は除外する
            if (_userMaintenancePartsList.Contains(partData.Key))
            {
                return bResult;
            }
            if (CheckChangeDate(partData, ref lastChangeDatePartsSendCommon))
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// メンテナンス用部品の変更をチェックする
        /// </summary>
        /// <param name="partData">部品データ</param>
        /// <param name="lastChangeDatePartsSendCommon">最終送信日時</param>
        /// <returns></returns>
        private bool UserPartsCheckChangeDate(KeyValuePair<string, List<PartsData>> partData, ref Dictionary<string, DateTime> lastChangeDatePartsSendCommon)
        {
            bool bResult = false;
            // This is the mirror of the service check: any ID outside U01–U05 is rejected without
            // touching the stored dates.
            if (!_userMaintenancePartsList.Contains(partData.Key))
            {
                return bResult;
            }
            if (CheckChangeDate(partData, ref lastChangeDatePartsSendCommon))
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// 対象部品の交換日付が変更されていないかをチェック
        /// </summary>
        /// <param name="partData">部品データ</param>
        /// <param name="lastChangeDatePartsSendCommon">最終送信日時</param>
        /// <returns></returns>
        private bool CheckChangeDate(KeyValuePair<string, List<PartsData>> partData, ref Dictionary<string, DateTime> lastChangeDatePartsSendCommon)
        {
            bool bReuslt = false;
            // Only calendar dates are compared, so a second exchange later on the same day as the
            // stored one returns false. Callers guarantee Value holds at least one record, since
            // [0] is read unconditionally.
            if (lastChangeDatePartsSendCommon.ContainsKey(partData.Key))
            {
                if (partData.Value[0].ChangeDateTimeObj.Date > lastChangeDatePartsSendCommon[partData.Key].Date)
                {
                    // The full timestamp is stored, even though later comparisons only look at its
                    // date part.
                    lastChangeDatePartsSendCommon[partData.Key] = partData.Value[0].ChangeDateTimeObj;
                    bReuslt = true;
                }
            }
            else
            {
                // A part with no stored date is recorded and reported on its first appearance.
                lastChangeDatePartsSendCommon.Add(partData.Key, partData.Value[0].ChangeDateTimeObj);
                bReuslt = true;
            }
            return bReuslt;
        }
        /// <summary>
        /// サービス部品のカウンタ変更データを取得する
        /// </summary>
        /// <returns>サービス部品のカウンタ変更データ</returns>
        private Dictionary<string, List<PartsData>> GetServicePartsCounterChangeData()
        {
            Dictionary<string, List<PartsData>> targetData = new Dictionary<string, List<PartsData>>();
            // Walks every ID in JsonParserPartsDay._lifePartsDictionary; IDs with no database rows
            // are simply absent from the result.
            foreach (var part in JsonParserPartsDay._lifePartsDictionary)  //リミット日数 - カウンタの数
            {
                if (_partsDictionary.ContainsKey(part.Key))
                {
                    if (_userMaintenancePartsList.Contains(part.Key))
                    {
                        continue;   //ユーザ部品は対象外
                    }
                    // 降順に並び変える
                    _partsDictionary[part.Key].Sort(delegate (PartsData c1, PartsData c2) { return c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj); });
                    if (_partsDictionary[part.Key].Count > 0)
                    {
                        targetData.Add(part.Key, _partsDictionary[part.Key]);
                    }
                }
            }
            return targetData;
        }

        /// <summary>
        /// 寿命切れデータを取得する
        /// </summary>
        /// <returns>寿命切れデータ</returns>
        private Dictionary<string, List<PartsData>> GetLifetimeServicePartsData()
        {
            Dictionary<string, List<PartsData>> targetData = new Dictionary<string, List<PartsData>>();
            // Only M01–M12 can reach the result, because the U IDs in _lifetimePartsList are
            // dropped by the user-part check below.
            foreach (var partId in _lifetimePartsList)
            {
                if (_partsDictionary.ContainsKey(partId))
                {
                    if (_userMaintenancePartsList.Contains(partId))
                    {
                        continue;   //ユーザ部品は対象外
                    }
                    // 降順に並び変える
                    _partsDictionary[partId].Sort(delegate (PartsData c1, PartsData c2) { return c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj); });
                    if (_partsDictionary[partId].Count > 0)
                    {
                        targetData.Add(partId, _partsDictionary[partId]);
                    }
                }
            }
            return targetData;
        }

        /// <summary>
        /// メンテナンス用部品データを取得する
        /// </summary>
        /// <returns>メンテナンス用部品データ</returns>
        private Dictionary<string, List<PartsData>> GetUserMaintenacePartsData()
        {
            Dictionary<string, List<PartsData>> targetData = new Dictionary<string, List<PartsData>>();
            // No user-part exclusion applies here; each of U01–U05 that has rows is returned,
            // sorted newest first.
            foreach (var partId in _userMaintenancePartsList)
            {
                if (_partsDictionary.ContainsKey(partId))
                {
                    // 降順に並び変える
                    _partsDictionary[partId].Sort(delegate (PartsData c1, PartsData c2) { return c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj); });
                    if (_partsDictionary[partId].Count > 0)
                    {
                        targetData.Add(partId, _partsDictionary[partId]);
                    }
                }
            }
            return targetData;
        }

        /// <summary>
        /// 部品の交換が行われていないか調べる
        /// </summary>
        /// <param name="lifetimePartsList">寿命切れデータ</param>
        /// <param name="lastCheckDatetime">最終チェック日時</param>
        /// <param name="lifetimePartsSendCommon">送信履歴</param>
        /// <returns>対象部品の数</returns>
        private int UpdateNewChangedParts(Dictionary<string, List<PartsData>> lifetimePartsList, DateTime lastCheckDatetime, ref Dictionary<string, PartsSendList> lifetimePartsSendCommon)
        {
            int result = 0;
            foreach (var pair in lifetimePartsList)
            {
                // Counts every part in the input, whether or not it changed since the last check.
                result++;
                // Uses <= on dates, so a change earlier on the same day as the last check still
                // qualifies. For example, a last check at 18:00 and a change at 09:00 on that day
                // reset the part to unsent.
                if (lastCheckDatetime.Date <= pair.Value[0].ChangeDateTimeObj.Date)
                {
                    PartsSendList sendData = new PartsSendList();
                    sendData.Sended = false;
                    sendData.ChangedDatetime = pair.Value[0].ChangeDateTimeObj;
                    // Replacing an existing entry clears an earlier Sended = true, so the expiry
                    // check in MakeJson can report the part again.
                    if (lifetimePartsSendCommon.ContainsKey(pair.Key))
                    {
                        lifetimePartsSendCommon[pair.Key] = sendData;
                    }
                    else
                    {
                        lifetimePartsSendCommon.Add(pair.Key, sendData);
                    }
                }
            }
            return result;
        }

        // 有効期限切れの日時を計算する
        // 正しくない値の場合は0が戻る
        private DateTime CalcExpiredDateTime(DateTime changedDatetime, int recommendedExchange, string limiUunit)
        {
            int exchangeDay = 0;
            // Only "day" and "month" are recognised, and a month counts as 30 days; a limit of 6
            // "month" gives 180 days after the change.
            switch (limiUunit)
            {
                case "day":
                    exchangeDay = recommendedExchange;
                    break;
                case "month":
                    exchangeDay = recommendedExchange * 30;
                    break;
                default:
                    exchangeDay = -1;
                    break;
            }

            // Unknown units and zero or negative limits return DateTime(0), the minimum DateTime
            // value, instead of throwing.
            if (exchangeDay <= 0)
            {
                return new DateTime(0); ;
            }

            return changedDatetime.AddDays(exchangeDay);
        }

    }
}
