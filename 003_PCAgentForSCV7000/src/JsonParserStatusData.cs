/*
 * Converts printer status rows from the gateway database into JSON status messages, skipping
 * groups of rows that bring no new codes or are no newer than the last sent status, and marking
 * changes between offline and online. CheckUpdate decides whether a send is due and may clear the
 * first-send flag. MakeJson then builds the messages: it splits the rows into time-ordered groups,
 * merges each group with the last sent status history, ranks the group's codes to pick one summary
 * Status, and wraps the result with an OnLine or OffLine object when the state changes. The sent
 * history and its times live in the configuration's JsonDataHistory; a full MakeJson run reads
 * them at the start and writes them back at the end, while the offline and first-send flags are
 * static and shared by every instance. Two switch tables map raw status codes to a summary code
 * and to the per-code ErrorType sent in the Detail array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Gateway.DB;

namespace PCAgentForSCV7000
{
    class JsonParserStatusData : JsonDataParser
    {

        // 収集完了後にオフラインJsonを送信したかどうかを判別するための項目
        public static readonly string EXTRA_KEY_BE_OFFLINE = "MakeOfflineJson";
        /// <summary>
        /// Status code stored in the history for an automatically detected offline state;
        /// ErrorCodeConverter maps this same value, -99999, to ERROR_CODE_OFFLINE, and a stored
        /// history containing it makes a full MakeJson run start in the offline state.
        /// </summary>
        public static readonly int OFFLINE_AUTO = -99999;
        /// <summary>
        /// Status value written into PrinterStatus of the offline message by MakeOnOfflineJson,
        /// used there instead of a value from the ERROR_CODE set.
        /// </summary>
        public static readonly int OFFLINE_STATUS_ID = 12;

        /// <summary>
        /// Sentinel for a code that neither switch table knows; it also seeds the search in
        /// GetPriorityError, and since 999 exceeds every rank in STATUS_PRIORITY_MAP (the largest
        /// is 12), any known code replaces it.
        /// </summary>
        private static readonly int NO_STATUS = 999;
        /// <summary>
        /// Column names looked up through FindValue on each DBDataFormatStatusInfo row; the date
        /// column must parse with Connector.ISO8601DateTimeFormats, or ParseExact throws.
        /// </summary>
        public static readonly string DB_STATUS_CODE = "STATUS_CODE";
        public static readonly string DB_OCCURRED_DATETIME = "OCCURRED_DATE_TIME";

        /// <summary>
        /// Root key of the message from MakeStatusJsonObject, which nests PrinterStatus with
        /// Status, an optional Detail and DateTime.
        /// </summary>
        private static readonly string JSON_OBJECT_STATUS = "StatusInfo";
        public static readonly string JSON_OBJECT_PRINTER_STATUS = "PrinterStatus";
        public static readonly string JSON_KEY_STATUS = "Status";

        /// <summary>
        /// Array of ErrorID/ErrorType pairs; it is added only when at least one code in the set
        /// maps to an ErrorType.
        /// </summary>
        private static readonly string JSON_ARRAY_DETAIL = "Detail";
        private static readonly string JSON_KEY_ERROR_ID = "ErrorID";
        private static readonly string JSON_KEY_ERROR_TYPE = "ErrorType";
        private static readonly string JSON_KEY_DATETIME = "DateTime";

        /// <summary>
        /// Same text as JSON_OBJECT_STATUS; MakeOnOfflineJson uses this one and
        /// MakeStatusJsonObject the other, and this match is what lets MakeJson merge an OnLine
        /// object and a PrinterStatus object under one root.
        /// </summary>
        private static readonly string JSON_OBJECT_STATUS_INFO = "StatusInfo";
        private static readonly string JSON_OBJECT_ONLINE = "OnLine";
        private static readonly string JSON_OBJECT_OFFLINE = "OffLine";

        /// <summary>
        /// Summary codes that can be returned by ErrorCodeConverter and are sent as the Status
        /// value of a status message; they are also the keys of STATUS_PRIORITY_MAP.
        /// </summary>
        private static readonly int ERROR_CODE_IDLE = 0;
        private static readonly int ERROR_CODE_WARNING = 1;
        private static readonly int ERROR_CODE_PRINTING = 2;
        private static readonly int ERROR_CODE_OTHER = 5;
        private static readonly int ERROR_CODE_ERROR = 8;
        private static readonly int ERROR_CODE_FATAL = 11;
        private static readonly int ERROR_CODE_OFFLINE = 99;

        /// <summary>
        /// ErrorType values that ConvertErrorType writes per code into Detail: 0 for warning, 2 for
        /// fatal, 3 for fatal with service call.
        /// </summary>
        private static readonly int ERROR_TYPE_WARNING = 0;
        private static readonly int ERROR_TYPE_FATAL = 2;
        private static readonly int ERROR_TYPE_FATAL_SERVICECALL = 3;

        /// <summary>
        /// Rank of each summary code; GetPriorityError keeps the lowest rank, so offline (0) beats
        /// fatal (1), which beats warning (10), printing (11) and idle (12). Every value
        /// ErrorCodeConverter returns other than NO_STATUS is a key here, so the lookup in
        /// GetPriorityError cannot miss.
        /// </summary>
        private static readonly Dictionary<int, int> STATUS_PRIORITY_MAP = new Dictionary<int, int>()
        {
            {ERROR_CODE_OFFLINE , 0},
            {ERROR_CODE_FATAL , 1},
            {ERROR_CODE_ERROR , 3},
            {ERROR_CODE_OTHER , 6},
            {ERROR_CODE_WARNING , 10},
            {ERROR_CODE_PRINTING , 11},
            {ERROR_CODE_IDLE , 12}
        };


        /// <summary>
        /// Rank of ERROR_CODE_OFFLINE in the map; MakeJson compares a group's winning rank with it
        /// to detect that the group reports offline.
        /// </summary>
        private static readonly int PRIORITY_OFFLINE = 0;


        /// <summary>
        /// Static, so both flags carry over between MakeJson calls and are shared by all instances.
        /// isOffline is recomputed from the stored history before each full run and then follows
        /// state changes group by group; isFirstSend is cleared by CheckUpdate or by the first
        /// MakeJson run.
        /// </summary>
        private static bool isOffline = true;
        private static bool isFirstSend = true;

        public JsonParserStatusData(DataType type)
            : base(type)
        {
            // Constructing any instance resets both flags for every instance. The next MakeJson
            // call then takes its first-send path unless CheckUpdate clears the flag first.
            isOffline = true;
            isFirstSend = true;
        }


        /// <summary>
        /// 送信するDBデータがあるかの確認を行います.<br>
        /// パラメータの情報が足りない、またはDBにデータがない場合、送信データなしとして判断します。
        /// </summary>
        /// <param name="data">DBから取得したデータ情報</param>
        /// <param name="extraParam">その他追加で取得した情報</param>
        /// <returns>送信するデータの判断結果</returns>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            // No status table entry at all means there is nothing to build, so no send.
            if (data == null || data.ContainsKey(GatewayTable.status_info) == false)
            {
                return false;
            }

            // 収集シーケンス完了時は................
            if (extraParam != null && extraParam.ContainsKey(REALTIME_DATA_MODE))
            {
                // A realtime request always sends and skips the first-send replay, because
                // MakeJson answers it from the stored non-offline history rather than from the
                // rows.
                isFirstSend = false;
                return true;
            }
            //////////////////////////////////////////

            // ステータスを取得してきているかの確認
            if (data[GatewayTable.status_info].Length == 0)
            {
                // データが取得できていなくても、独自収集モードのときは停止状態を作って返す.
                return true;
            }

            // Only the first row is checked, and its occurrence time decides between the two true
            // results. A row that is not a DBDataFormatStatusInfo, or a date that does not match
            // the ISO 8601 formats, ends in the catch, which logs and reports no send.
            try
            {
                // Pccom(SC-V7000)対応で修正入れ.
                // ModeSwitchingProcとアクセスするDBが被ってしまうが、DCAgentの動作を考えると問題ない.
                DBDataFormatStatusInfo status = data[GatewayTable.status_info][0] as DBDataFormatStatusInfo;
                string occurredTime = null;
                if (status.FindValue(DB_OCCURRED_DATETIME, ref occurredTime) == false)
                {
                    // Without an occurrence time the row cannot be dated, so nothing is sent.
                    return false;
                }
                DateTime statusDateTime = DateTime.ParseExact(occurredTime, Connector.ISO8601DateTimeFormats,
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);


                // 前回のDC稼働で収集したステータスの発生日時かチェック.
                using (Configuration.ConfigManager configManager = Configuration.ConfigManager.GetInstance())
                {
                    // A row no newer than the last send time returns true but leaves isFirstSend
                    // set, so MakeJson replays the stored latest status once instead of processing
                    // the rows. Example: last send 10:00, row at 09:58 gives a replay; a row at
                    // 10:01 falls through and clears the flag.
                    if (statusDateTime <= configManager.AppConfig.JsonDataHistory.LastStatusSend)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Gateway.Log.LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, Gateway.Log.LogLevel.Warn);
                return false;
            }

            // A newer status clears the flag, so MakeJson goes straight to merging the rows
            // against the history.
            isFirstSend = false;
            return true;
        }


        /// <summary>
        /// Jsonに置き換える文章を作成を行います.<br>
        /// 送信対象データが複数あった場合は文章を分割して作成します.
        /// </summary>
        /// <param name="data">DBから取得したデータ情報</param>
        /// <param name="extraParam">その他追加で取得した情報</param>
        /// <param name="contents">Json文章方集</param>
        /// <returns>文章置き換え結果</returns>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            // contents stays null on every early return, so callers get no messages for
            // ERROR_PARAM, for a realtime request with no history, and on the first-send path when
            // the stored latest status is offline.
            contents = null;
            List<JObject> contentsList = new List<JObject>();

            if (data == null)
            {
                return ERROR_PARAM;
            }
            if (!data.ContainsKey(GatewayTable.status_info))
            {
                return ERROR_PARAM;
            }

            // called marks a realtime request; that path ignores the rows and skips the history
            // write-back at the end.
            bool called = false;
            if (extraParam != null && extraParam.ContainsKey(REALTIME_DATA_MODE))
            {
                called = true;
            }

            // Values loaded from the stored history: latestStatustList is the last sent status
            // set, latestNonOfflineStatusList the last one that was not offline, and the two times
            // are the merge times saved with them. They are updated group by group and written
            // back after the loop.
            Dictionary<int, DateTime> latestStatustList = null;
            Dictionary<int, DateTime> latestNonOfflineStatusList = null;
            Dictionary<int, DateTime> statusData = null;
            // DateTime(0) serves as "no time"; it equals DateTime.MinValue, so any real time
            // compares as later.
            DateTime latestUpDetailStatustDateTime = new DateTime(0);
            DateTime mergeDetailStatusDateTime = new DateTime(0);
            DateTime latestUpStatustDateTime = new DateTime(0);


            // 前回ステータス送信情報を確認.
            using (Configuration.ConfigManager configManager = Configuration.ConfigManager.GetInstance())
            {
                latestUpStatustDateTime = configManager.AppConfig.JsonDataHistory.LatestStatustUpdated;
                latestStatustList = configManager.AppConfig.JsonDataHistory.LatestStatustDictionary;
                latestNonOfflineStatusList = configManager.AppConfig.JsonDataHistory.LatestNonOfflineStatusDirectory;
                latestUpDetailStatustDateTime = configManager.AppConfig.JsonDataHistory.LatestNonOfflineStatustUpdated;
            }
            //////////////////////////////

            if (!called)    // 独自収集or判定
            {
                // ステータスデータの確認
                if (data[GatewayTable.status_info].Length == 0)
                {
                    // A non-realtime call with no rows is a parameter error, while CheckUpdate
                    // still answers true for that case.
                    return ERROR_PARAM;
                }
            }
            else            // 独自収集（OFFLINEを送信しない仕様に変更）
            {
                // ステータス情報がない場合はJsonデータを作成できない
                if (latestNonOfflineStatusList.Count == 0)
                {
                    // Realtime mode never sends offline, so with no non-offline status ever
                    // recorded there is nothing to report.
                    return SUCCESS;
                }

                // Builds a single message from the last non-offline status and its saved merge
                // time, regardless of the rows passed in.
                Tuple<int, int> ret = GetPriorityError(latestNonOfflineStatusList);
                JObject tmpJson = MakeStatusJsonObject(latestNonOfflineStatusList, ret.Item2, latestUpDetailStatustDateTime);
                contents = new JObject[1];
                contents[0] = tmpJson;
                return SUCCESS;
            }


            // 初回判定
            if (isFirstSend == true)
            {
                // The first-send path answers with the stored latest status stamped with the
                // current time, not with the rows, and returns without saving any history.
                isFirstSend = false;

                // Only the first stored entry is tested for the offline code.
                KeyValuePair<int, DateTime> tmp = latestStatustList.First();
                if (tmp.Key != OFFLINE_AUTO)
                {
                    Tuple<int, int> ret = GetPriorityError(latestStatustList);
                    JObject tmpJson = MakeStatusJsonObject(latestStatustList, ret.Item2, DateTime.Now);
                    contents = new JObject[1];
                    contents[0] = tmpJson;
                }
                return SUCCESS;
            }


            // オフライン判定
            if (latestStatustList.ContainsKey(OFFLINE_AUTO))
            {
                // The starting state comes from whether the last sent status set holds the offline
                // code anywhere; state changes in the loop below are detected against this.
                isOffline = true;
            }
            else
            {
                isOffline = false;
            }

            // Any exception in the group loop, such as an unparsable date, a duplicate code in a
            // group or a set with no known code, aborts the run with ERROR_FATAL before history is
            // saved, and the messages built so far are dropped.
            try
            {
                object[] data1 = data[GatewayTable.status_info];
                List<Dictionary<int, DateTime>> statusDataList = null;

                // AnalyzeStatus splits the rows into groups whose times do not decrease; see there
                // for an example.
                if (AnalyzeStatus(data1, out statusDataList) <= 0)
                {
                    return SUCCESS;
                }

                // index counts up to the number of rows, while GetStatusList reads groups from the
                // end, so groups are visited last-built first and indexes beyond the group count
                // yield null.
                int index = 0;
                while (data[GatewayTable.status_info].Length > index)
                {
                    GetStatusList(statusDataList, index, out statusData);

                    // ステータス履歴のマージ
                    using (Configuration.ConfigManager configManager = Configuration.ConfigManager.GetInstance())
                    {
                        // The merge keeps the earlier time for codes already sent and returns the
                        // time of a newly appeared code, or DateTime(0) when the group adds
                        // nothing new, is older than the history, or is null.
                        MergeStatusHistory(latestStatustList, ref statusData, out mergeDetailStatusDateTime);
                    }

                    // Groups whose merge time is not after the time loaded at the start are
                    // skipped without touching the history; that time is not updated inside the
                    // loop, and a DateTime(0) merge time always lands here. Example: loaded 10:00,
                    // merge time 10:05 is processed, DateTime(0) is skipped.
                    if (latestUpStatustDateTime >= mergeDetailStatusDateTime)
                    {
                        index = index + 1;
                        continue;
                    }

                    // 優先度判定
                    Tuple<int, int> ret = GetPriorityError(statusData);
                    // Item1 is the winning rank and Item2 the summary code that becomes Status.
                    // extraParam is replaced by a local flag dictionary, so the caller's
                    // dictionary is not consulted past this point.
                    if (ret.Item1 == PRIORITY_OFFLINE)
                    {
                        // 優先取得エラーがオフラインの場合
                        extraParam = new Dictionary<string, string>() { { EXTRA_KEY_BE_OFFLINE, "dummy" } };
                    }
                    else
                    {
                        extraParam = new Dictionary<string, string>();
                    }

                    // 収集を開始できているか.............
                    if (isOffline == true && extraParam.ContainsKey(EXTRA_KEY_BE_OFFLINE))
                    {
                        // Already offline and still offline: nothing new to report, and the
                        // history is left as it was.
                        index = index + 1;
                        continue;
                    }
                    else if (isOffline == false && extraParam.ContainsKey(EXTRA_KEY_BE_OFFLINE))
                    {
                        // Offline Json
                        JObject offlineObject = new JObject();
                        // The offline message takes its time from the group's first entry.
                        KeyValuePair<int, DateTime> tmp = statusData.First();
                        if (MakeOnOfflineJson(true, tmp.Value, out offlineObject) == SUCCESS)
                        {
                            contentsList.Add(offlineObject);
                        }

                        // フラグ更新
                        isOffline = true;
                    }
                    else
                    {

                        // Online Json
                        JObject json = new JObject();
                        // Coming back from offline: the message starts as an OnLine object
                        // carrying the group's first time, and the status object is merged into it
                        // below.
                        if (isOffline == true && !extraParam.ContainsKey(EXTRA_KEY_BE_OFFLINE))
                        {
                            JObject onlineObject = new JObject();
                            KeyValuePair<int, DateTime> tmp = statusData.First();
                            if (MakeOnOfflineJson(false, tmp.Value, out onlineObject) == SUCCESS)
                            {
                                json = onlineObject;
                            }

                            // フラグを更新
                            isOffline = false;
                        }

                        // ステータス Json
                        JObject tmpJson = MakeStatusJsonObject(statusData, ret.Item2, mergeDetailStatusDateTime);
                        // Merge combines nested objects, so the result holds OnLine and
                        // PrinterStatus side by side under one StatusInfo root; without an OnLine
                        // object the result is just the status message.
                        json.Merge(tmpJson, new JsonMergeSettings
                        {
                            MergeArrayHandling = MergeArrayHandling.Merge
                        });
                        contentsList.Add(json);

                        // ステータス履歴の更新
                        if (ret.Item1 != PRIORITY_OFFLINE)
                        {
                            // Only non-offline groups become the fallback status used by realtime
                            // requests.
                            latestNonOfflineStatusList = statusData;
                            latestUpDetailStatustDateTime = mergeDetailStatusDateTime;
                        }
                    }


                    // Offline and online groups alike become the new last sent status, so later
                    // groups in this loop merge against it.
                    latestStatustList = statusData;
                    index = index + 1;
                }
            }
            catch (Exception e)
            {
                Gateway.Log.LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, Gateway.Log.LogLevel.Warn);
                return ERROR_FATAL;
            }

            // Messages appear in the order their groups were processed.
            contents = contentsList.ToArray();

            // 前回ステータス送信情報を設定
            using (Configuration.ConfigManager configManager = Configuration.ConfigManager.GetInstance())
            {
                // The saved history reflects the last group that was not skipped.
                configManager.AppConfig.JsonDataHistory.LastStatusSend = DateTime.Now;
                configManager.AppConfig.JsonDataHistory.LatestStatustDictionary = latestStatustList;
                configManager.AppConfig.JsonDataHistory.LatestNonOfflineStatusDirectory = latestNonOfflineStatusList;
                configManager.AppConfig.JsonDataHistory.LatestNonOfflineStatustUpdated = latestUpDetailStatustDateTime;
                // Only the merge time left by the final loop pass is saved, and only when it is a
                // real time; a final pass that met a null or unchanged group leaves the stored
                // time as it was.
                if (mergeDetailStatusDateTime != new DateTime(0))
                {
                    configManager.AppConfig.JsonDataHistory.LatestStatustUpdated = mergeDetailStatusDateTime;
                }
            }
            /////////////////////////////////

            return SUCCESS;
        }


        /// <summary>
        /// 優先エラーを設定した送信用のJsonアクションを作成します.
        /// </summary>
        /// <param name="statusData">対象ステータス情報</param>
        /// <param name="priorityCode">判定結果</param>
        /// <param name="newMargedDateTime">ステータス情報の発生時間</param>
        /// <returns>Json文章</returns>
        private JObject MakeStatusJsonObject(Dictionary<int, DateTime> statusData, int priorityCode, DateTime newMargedDateTime)
        {
            // Builds {StatusInfo:{PrinterStatus:{Status, Detail, DateTime}}}. Example: codes
            // {3000, 10000} with summary 11 give Status 11 and Detail [{ErrorID 3000, ErrorType
            // 0}, {ErrorID 10000, ErrorType 2}].
            JObject mainStatusInfoObj = new JObject();

            JArray detailInfoArray = new JArray();

            foreach (var status in statusData)
            {
                // Codes with no ErrorType, such as idle 0, printing 1 and offline -99999, are left
                // out of Detail but still shape Status through the summary code passed in.
                int tmpPriorityCode = ConvertErrorType(status.Key);
                if (tmpPriorityCode != NO_STATUS)
                {
                    JObject detailStatusObj = new JObject();
                    detailStatusObj.Add(JSON_KEY_ERROR_ID, new JValue(status.Key));
                    detailStatusObj.Add(JSON_KEY_ERROR_TYPE, new JValue(tmpPriorityCode));
                    detailInfoArray.Add(new JObject(detailStatusObj));
                }
            }

            // priorityCode receives the summary code from GetPriorityError, not the rank.
            mainStatusInfoObj.Add(JSON_KEY_STATUS, new JValue(priorityCode));
            if (detailInfoArray.Count > 0)
            {
                mainStatusInfoObj.Add(JSON_ARRAY_DETAIL, new JArray(detailInfoArray));
            }
            // Stamps the group's merge time, the saved non-offline time on the realtime path, or
            // the current time on the first-send path.
            string tmpDateTime = Common.Convert.ConvertDatetimeToUTCString(newMargedDateTime);
            mainStatusInfoObj.Add(JSON_KEY_DATETIME, new JValue(tmpDateTime));

            JObject printerStatusObj = new JObject();
            printerStatusObj.Add(JSON_OBJECT_PRINTER_STATUS, mainStatusInfoObj);

            JObject json = new JObject();
            json.Add(new JProperty(JSON_OBJECT_STATUS, new JObject(printerStatusObj)));

            return json;
        }


        /// <summary>
        /// 送信データを分割を行います.
        /// </summary>
        /// <param name="statusDataList">分解データ</param>
        /// <param name="index">取得データの要素番号</param>
        /// <param name="statusData">取得データ</param>
        private void GetStatusList(List<Dictionary<int, DateTime>> statusDataList, int index, out Dictionary<int, DateTime> statusData)
        {
            // Maps index 0 to the last group, 1 to the one before it, and so on; with 3 groups,
            // index 0 gives group 2, index 2 gives group 0, and index 3 gives -1, which leaves
            // statusData null.
            statusData = null;

            if (statusDataList == null || statusDataList.Count == 0)
            {
                return;
            }

            int listIndex = statusDataList.Count - index - 1;
            if (listIndex >= 0)
            {
                statusData = statusDataList[listIndex];
            }
        }


        /// <summary>
        /// ステータスを整理し、分割を行います.
        /// </summary>
        /// <param name="data">DBから取得したデータ情報</param>
        /// <param name="statusDataList">分解データ</param>
        /// <returns>ステータスの数</returns>
        private int AnalyzeStatus(object[] data, out List<Dictionary<int, DateTime>> statusDataList)
        {
            // Groups rows into runs whose occurrence times never decrease; a time earlier than the
            // current reference closes the group and becomes the new reference. Example: rows A
            // 10:00, B 10:05, C 09:00, D 09:00 give [{A,B},{C,D}].
            statusDataList = new List<Dictionary<int, DateTime>>();
            Dictionary<int, DateTime> statusData = new Dictionary<int, DateTime>();
            DateTime tmpDateTime = new DateTime(0);

            foreach (DBDataFormatStatusInfo status in data)
            {
                int statusCode = -1;
                string occurredTime = null;

                // Rows without a code, with a code ErrorCodeConverter does not know, or without a
                // time are dropped.
                if (status.FindValue(DB_STATUS_CODE, ref statusCode) && ErrorCodeConverter(statusCode) != NO_STATUS
                    && status.FindValue(DB_OCCURRED_DATETIME, ref occurredTime))
                {
                    // DC稼働を跨ぐ場合に、cache_statusテーブルが更新されている可能性がある.
                    // その対応でステータスをリストで分解する
                    DateTime statusDateTime = DateTime.ParseExact(occurredTime, Connector.ISO8601DateTimeFormats,
                        System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

                    // 最大のステータス日時をもつステータスから収集を行います
                    if (statusDateTime < tmpDateTime)
                    {
                        statusDataList.Add(statusData);
                        statusData = new Dictionary<int, DateTime>();
                        tmpDateTime = statusDateTime;
                    }
                    else if (statusDateTime > tmpDateTime)
                    {
                        tmpDateTime = statusDateTime;
                    }

                    // A code repeated inside one group makes Add throw, and MakeJson's catch turns
                    // that into ERROR_FATAL; ParseExact failures end the same way.
                    statusData.Add(statusCode, statusDateTime);
                }
            }
            // The last group is always added, even when empty, so the returned count is at least
            // 1.
            statusDataList.Add(statusData);


            return statusDataList.Count;
        }


        /// <summary>
        /// 前回のステータス履歴と今回のステータスをマージします.
        /// </summary>
        /// <param name="latestStatustList">前回のステータス履歴</param>
        /// <param name="statusData">今回のステータス情報（マージ結果）</param>
        /// <param name="mergeDatetime">マージ後のステータス発生日時</param>
        private void MergeStatusHistory(Dictionary<int, DateTime> latestStatustList, ref Dictionary<int, DateTime> statusData, out DateTime mergeDatetime)
        {
            // mergeDatetime is DateTime(0) unless a new code is found, which the caller treats as
            // "nothing to send".
            mergeDatetime = new DateTime(0);
            if (latestStatustList == null || latestStatustList.Count == 0)
            {
                // Nothing to merge with: a group that is missing or empty leaves DateTime(0).
                if (statusData != null && statusData.Count > 0)
                {
                    // With no history every code is new, so the first entry's time becomes the
                    // merge time and the group is used unchanged.
                    mergeDatetime = statusData.First().Value;
                }
                return;
            }
            if (statusData == null || statusData.Count == 0)
            {
                return;
            }

            KeyValuePair<int, DateTime> latestTmp1 = latestStatustList.First();
            KeyValuePair<int, DateTime> currentTmp1 = statusData.First();
            // A group whose first time is earlier than the history's first time counts as older
            // and is left unmerged with DateTime(0).
            if (latestTmp1.Value > currentTmp1.Value)
            {
                return;
            }

            DateTime tmpDateTime = new DateTime(0);
            Dictionary<int, DateTime> mergeStatusData = new Dictionary<int, DateTime>();

            // ステータス履歴を更新.
            foreach (var status in statusData)
            {
                // Codes already in the history keep their first-seen time, so a persisting error
                // is not re-dated; new codes keep their own time, and the last one enumerated sets
                // the merge time. Example: history {3000: 10:00}, group {3000: 10:05, 10000:
                // 10:05} gives {3000: 10:00, 10000: 10:05} and merge time 10:05.
                if (latestStatustList.ContainsKey(status.Key))
                {
                    mergeStatusData.Add(status.Key, latestStatustList[status.Key]);
                }
                else
                {
                    mergeStatusData.Add(status.Key, status.Value);
                    tmpDateTime = status.Value;
                }
            }

            // Codes absent from the group drop out of the merged set; if no code was new, the
            // merge time stays DateTime(0) and the caller skips the group.
            statusData = mergeStatusData;
            mergeDatetime = tmpDateTime;
        }


        /// <summary>
        /// Statusから優先度を取得する.
        /// </summary>
        /// <param name="data">Status情報</param>
        /// <returns>優先度判定コード</returns>
        private Tuple<int, int> GetPriorityError(Dictionary<int, DateTime> data)
        {
            // Returns (rank, summary code) of the highest-priority code; ties keep the first one
            // enumerated. Example: {0, -99999} ranks idle 12 and offline 0, giving (0, 99).
            int priorityCode = NO_STATUS;
            int errorCode = NO_STATUS;

            foreach (var status in data)
            {
                int errCode = ErrorCodeConverter(status.Key);
                if (errCode == NO_STATUS)
                {
                    // Unknown codes are logged and ignored rather than failing the whole set.
                    Gateway.Log.LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to covert StatusCode", Gateway.Log.LogLevel.Warn);
                    continue;
                }
                int tmpPriority = STATUS_PRIORITY_MAP[errCode];
                if (priorityCode > tmpPriority)
                {
                    priorityCode = tmpPriority;
                    errorCode = errCode;
                }
            }

            if (priorityCode == NO_STATUS)
            {
                // A set with no known code throws; inside MakeJson's group loop this becomes
                // ERROR_FATAL.
                throw new Exception("[Exeption] Status is nothing.");
            }

            return new Tuple<int, int>(priorityCode, errorCode);
        }


        /// <summary>
        /// エラーコードを置き換えを行います.
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコードテーブル由来の値</returns>
        private int ErrorCodeConverter(int errorCode)
        {
            // Maps a raw status code to a summary code: offline, idle, printing, or the listed
            // warning and fatal codes; anything else returns NO_STATUS, which AnalyzeStatus and
            // GetPriorityError use to drop the code.
            int tmpErrCode = NO_STATUS;

            switch (errorCode)
            {
                // オフライン
                case -99999:
                    // -99999 is the same value as OFFLINE_AUTO.
                    tmpErrCode = ERROR_CODE_OFFLINE;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(空)
                case 0:
                    tmpErrCode = ERROR_CODE_IDLE;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(2:印刷中)
                case 1:
                    tmpErrCode = ERROR_CODE_PRINTING;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(7:Warning)
                case 3502:
                case 3503:
                case 3504:
                case 3505:
                case 3506:
                case 3507:
                case 3508:
                case 3509:
                case 3000:
                case 3001:
                case 3002:
                case 3003:
                case 3004:
                case 3005:
                case 3006:
                case 3007:
                case 3008:
                case 3009:
                case 3010:
                case 3011:
                case 3012:
                case 3013:
                case 3014:
                case 3015:
                case 3016:
                case 3017:
                case 3018:
                case 3019:
                case 3020:
                case 3021:
                case 3022:
                case 3023:

                case 12009:
                case 12510:
                case 12511:
                case 12512:
                case 12513:
                case 12514:
                case 12515:
                case 12516:
                case 12517:
                case 12518:
                case 12519:
                    tmpErrCode = ERROR_CODE_WARNING;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(11:Fatal エラー)
                case 13078:
                case 13077:
                case 13076:
                case 13075:
                case 13074:
                case 13073:
                case 13072:
                case 13071:
                case 13070:
                case 13069:
                case 13068:
                case 13067:
                case 13066:
                case 13065:
                case 13064:
                case 13063:
                case 13062:
                case 13061:
                case 13060:
                case 13059:
                case 13058:
                case 13057:
                case 13056:
                case 13055:
                case 13054:
                case 13053:
                case 13052:
                case 13051:
                case 13050:
                case 13049:
                case 13048:
                case 13047:
                case 13046:
                case 13044:
                case 13041:
                case 13039:
                case 13038:
                case 13037:
                case 13036:
                case 13035:
                case 13034:
                case 13033:
                case 13032:
                case 13031:
                case 13030:
                case 13029:
                case 13028:
                case 13027:
                case 13026:
                case 13025:
                case 13024:
                case 13021:
                case 13020:
                case 13019:
                case 13018:
                case 13016:
                case 13015:
                case 13013:
                case 13012:
                case 13011:
                case 13010:
                case 13009:
                case 13008:
                case 13007:
                case 13006:
                case 13005:
                case 13004:
                case 13003:
                case 13002:
                case 13001:
                case 13000:
                case 12548:
                case 12547:
                case 12546:
                case 12545:
                case 12544:
                case 12543:
                case 12542:
                case 12523:
                case 12522:
                case 12521:
                case 12520:
                case 12509:
                case 12508:
                case 12507:
                case 12506:
                case 12505:
                case 12504:
                case 12503:
                case 12502:
                case 12501:
                case 12500:
                case 12010:
                case 12008:
                case 12007:
                case 12006:
                case 12005:
                case 12003:
                case 12001:
                case 12000:
                case 11095:
                case 11094:
                case 11093:
                case 11092:
                case 11091:
                case 11090:
                case 11089:
                case 11088:
                case 11087:
                case 11086:
                case 11085:
                case 11084:
                case 11083:
                case 11082:
                case 11081:
                case 11077:
                case 11076:
                case 11075:
                case 11074:
                case 11073:
                case 11072:
                case 11071:
                case 11070:
                case 11069:
                case 11068:
                case 11067:
                case 11066:
                case 11065:
                case 11064:
                case 11063:
                case 11062:
                case 11061:
                case 11060:
                case 11059:
                case 11058:
                case 11057:
                case 11056:
                case 11055:
                case 11053:
                case 11052:
                case 11051:
                case 11050:
                case 11049:
                case 11048:
                case 11047:
                case 11045:
                case 11044:
                case 11043:
                case 11042:
                case 11041:
                case 11040:
                case 11039:
                case 11038:
                case 11037:
                case 11036:
                case 11035:
                case 11034:
                case 11033:
                case 11032:
                case 11030:
                case 11029:
                case 11028:
                case 11027:
                case 11026:
                case 11025:
                case 11024:
                case 11023:
                case 11022:
                case 11013:
                case 11012:
                case 11010:
                case 11004:
                case 11003:
                case 11002:
                case 11001:
                case 11000:
                case 10022:
                case 10021:
                case 10020:
                case 10019:
                case 10018:
                case 10017:
                case 10016:
                case 10015:
                case 10014:
                case 10012:
                case 10011:
                case 10010:
                case 10009:
                case 10008:
                case 10007:
                case 10006:
                case 10005:
                case 10004:
                case 10003:
                case 10002:
                case 10001:
                case 10000:
                    tmpErrCode = ERROR_CODE_FATAL;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                default:
                    break;
            }

            return tmpErrCode;
        }

        /// <summary>
        /// 送信用のErrorTypeに置き換えます.<br>
        /// SC-V7000 new specの場合は、OperationLEDに対応します.
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ErrorType</returns>
        private int ConvertErrorType(int errorCode)
        {
            // Gives the per-code ErrorType for Detail; unlike ErrorCodeConverter it has no entry
            // for offline, idle or printing, so those return NO_STATUS and are left out of Detail.
            int tmpType = NO_STATUS;

            switch (errorCode)
            {
                // SGD#ステータス(7:Warning)
                case 3502:
                case 3503:
                case 3504:
                case 3505:
                case 3506:
                case 3507:
                case 3508:
                case 3509:
                case 3000:
                case 3001:
                case 3002:
                case 3003:
                case 3004:
                case 3005:
                case 3006:
                case 3007:
                case 3008:
                case 3009:
                case 3010:
                case 3011:
                case 3012:
                case 3013:
                case 3014:
                case 3015:
                case 3016:
                case 3017:
                case 3018:
                case 3019:
                case 3020:
                case 3021:
                case 3022:
                case 3023:

                case 12009:
                case 12510:
                case 12511:
                case 12512:
                case 12513:
                case 12514:
                case 12515:
                case 12516:
                case 12517:
                case 12518:
                case 12519:
                    tmpType = ERROR_TYPE_WARNING;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(2:Fatal)
                case 10000:
                case 10001:
                case 10002:
                case 10003:
                case 10004:
                case 10005:
                case 10006:
                case 10007:
                case 10008:
                case 10009:
                case 10010:
                case 10011:
                case 10012:
                case 10014:
                case 10015:
                case 10016:
                case 10017:
                case 10018:
                case 10019:
                case 10020:
                case 10021:
                case 10022:

                case 11013:
                case 11055:
                case 11056:
                case 11057:
                case 11058:
                case 11059:
                case 11060:
                case 11061:
                case 11062:
                case 11063:
                case 11064:
                case 11065:
                case 11066:
                case 11067:
                case 11068:
                case 11069:
                case 11070:
                case 11071:
                case 11072:
                case 11073:
                case 11074:
                case 11075:
                case 11076:
                case 11077:
                case 11081:
                case 11082:
                case 11083:
                case 11084:
                case 11085:
                case 11086:
                case 11087:
                case 11088:
                case 11089:
                case 11090:
                case 11091:
                case 11092:
                case 11093:

                case 12000:
                case 12001:
                case 12003:
                case 12006:
                case 12007:
                case 12008:
                case 12010:
                case 12500:
                case 12501:
                case 12502:
                case 12503:
                case 12504:
                case 12505:
                case 12506:
                case 12507:

                case 12547:
                case 12548:

                case 13000:
                case 13005:
                case 13006:
                case 13007:
                case 13008:
                case 13009:
                case 13018:
                case 13019:
                case 13051:
                case 13052:
                case 13053:
                case 13054:
                case 13055:
                case 13056:
                case 13057:
                case 13058:
                case 13059:
                case 13060:
                case 13061:
                case 13062:
                case 13063:
                case 13064:
                case 13067:
                case 13068:
                case 13069:
                case 13070:
                case 13071:
                case 13072:
                case 13073:
                case 13074:
                case 13075:
                case 13077:
                    tmpType = ERROR_TYPE_FATAL;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                // SGD#ステータス(3:Fatal エラー＋SVコール)
                case 11000:
                case 11001:
                case 11002:
                case 11003:
                case 11004:
                case 11010:
                case 11012:

                case 11022:
                case 11023:
                case 11024:
                case 11025:
                case 11026:
                case 11027:
                case 11028:
                case 11029:
                case 11030:
                case 11032:
                case 11033:
                case 11034:
                case 11035:
                case 11036:
                case 11037:
                case 11038:
                case 11039:
                case 11040:
                case 11041:
                case 11042:
                case 11043:
                case 11044:
                case 11045:
                case 11047:
                case 11048:
                case 11049:
                case 11050:
                case 11051:
                case 11052:
                case 11053:
                case 11094:
                case 11095:

                case 12005:
                case 12508:
                case 12509:
                case 12520:
                case 12521:
                case 12522:
                case 12523:
                case 12542:
                case 12543:
                case 12544:
                case 12545:
                case 12546:

                case 13001:
                case 13002:
                case 13003:
                case 13004:
                case 13010:
                case 13011:
                case 13012:
                case 13013:
                case 13015:
                case 13016:
                case 13020:
                case 13021:
                case 13024:
                case 13025:
                case 13026:
                case 13027:
                case 13028:
                case 13029:
                case 13030:
                case 13031:
                case 13032:
                case 13033:
                case 13034:
                case 13035:
                case 13036:
                case 13037:
                case 13038:
                case 13039:
                case 13041:
                case 13044:
                case 13046:
                case 13047:
                case 13048:
                case 13049:
                case 13050:
                case 13065:
                case 13066:
                case 13076:
                case 13078:
                    tmpType = ERROR_TYPE_FATAL_SERVICECALL;
                    break;
                /// ////////////////////////////////////////////////////////////// ///

                default:
                    break;
            }

            return tmpType;
        }


        /// <summary>
        /// Json文章にオンライン、オフライン文章を追加します.
        /// </summary>
        /// <param name="makeOfflineJson">生成、復帰を判定するフラグ</param>
        /// <param name="nowTime">現在日時</param>
        /// <param name="contents">Json文章</param>
        /// <returns>追加結果</returns>
        private int MakeOnOfflineJson(bool makeOfflineJson, DateTime nowTime, out JObject contents)
        {
            // Offline gives {StatusInfo:{OffLine:{DateTime}, PrinterStatus:{Status:12,
            // DateTime}}}, online gives {StatusInfo:{OnLine:{DateTime}}}, both with the same UTC
            // string. On failure contents stays an empty object and ERROR_FATAL is returned;
            // MakeJson then adds no OffLine or OnLine part but still changes its offline flag.
            contents = new JObject();
            try
            {
                string wkDatetime = Common.Convert.ConvertDatetimeToUTCString(nowTime);

                JObject json = new JObject();
                JObject wkObject = new JObject();
                wkObject.Add(JSON_KEY_DATETIME, new JValue(wkDatetime));

                if (makeOfflineJson)
                {
                    // Offline送信
                    json.Add(JSON_OBJECT_OFFLINE, wkObject);

                    // The offline message carries its own PrinterStatus with OFFLINE_STATUS_ID, so
                    // MakeJson sends it alone, without merging a MakeStatusJsonObject result.
                    JObject statusInfo = new JObject();
                    statusInfo.Add(JSON_KEY_STATUS, new JValue(OFFLINE_STATUS_ID));
                    statusInfo.Add(JSON_KEY_DATETIME, new JValue(wkDatetime));
                    json.Add(JSON_OBJECT_PRINTER_STATUS, statusInfo);
                }
                else
                {
                    // Online送信
                    json.Add(JSON_OBJECT_ONLINE, wkObject);
                }

                contents = new JObject();
                contents.Add(JSON_OBJECT_STATUS_INFO, json);
            }
            catch (Exception e)
            {
                Gateway.Log.LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, Gateway.Log.LogLevel.Warn);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }

    }
}
