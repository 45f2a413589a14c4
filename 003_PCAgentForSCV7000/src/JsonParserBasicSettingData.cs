/*
 * Builds the BasicSettings upload for the printer. MakeJson reads the first usage_info record and,
 * when present, the first maintenance_info record from the table dictionary. It spreads their
 * values over three JSON sections: BasicSettings (language), UsageInfo (times, areas, maintenance
 * counts, head temperatures) and MaintenanceInfo (first boot time). Each value is looked up on its
 * own, so a missing column drops only that key and lowers the return code to ERROR_DB_INVALID_DATA
 * while the rest is still sent. CheckUpdate leaves the send decision to CommonCheckUpdate, and
 * ConvertLanguage maps the stored language string to the numeric id the JSON carries.
 */
using static PCAgentForSCV7000.Common;
using Gateway;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PCAgentForSCV7000
{
    class JsonParserBasicSettingData : JsonDataParser
    {
        /// <summary>
        /// The DataType goes straight to JsonDataParser; this class keeps no per-instance state of
        /// its own.
        /// </summary>
        public JsonParserBasicSettingData(DataType type) : base(type) { }

        #region データベースから語学情報名
        /// <summary> 語学情報名 </summary>
        public static readonly string DB_USAGE_LANGUAGE = "selected_language";
        /// <summary> 最初に起動した時刻 </summary>
        public static readonly string DB_USAGE_FIRST_BOOT = "first_boot_datetime";

        #endregion データベースから語学情報名
        #region データベースからカラム名
        /// <summary> 累計インク通電時間 </summary>
        private static readonly string COLUMN_NAME_TOTAL_ENERGIZED = "total_energized_time";
        /// <summary> 累計印刷時間 </summary>
        private static readonly string COLUMN_NAME_TOTAL_PRINT_TIME = "total_print_time";
        /// <summary> 累計印刷面積 </summary>
        private static readonly string COLUMN_NAME_TOTAL_PRINT_AREA = "total_printed_area_m2";
        /// <summary> 直近30日間印刷面積 </summary>
        private static readonly string COLUMN_NAME_TOTAL_PRINT_30D = "total_printed_last_30days";
        /// <summary> 直近60日間印刷面積 </summary>
        private static readonly string COLUMN_NAME_TOTAL_PRINT_60D = "total_printed_last_60days";
        /// <summary> 直近7日間のヘッドメンテ回数 </summary>
        private static readonly string COLUMN_NAME_HEAD_MAINTENANCE_TIMES_7D = "times_last_7days";
        /// <summary> 直近30日間のヘッドメンテ回数 </summary>
        private static readonly string COLUMN_NAME_HEAD_MAINTENANCE_TIMES_30D = "times_last_30days";
        /// <summary> 累計ヘッドメンテ時間 </summary>
        private static readonly string COLUMN_NAME_TOTAL_HEAD_MAINTENANCE_TIME = "total_maintenance_times";
        /// <summary> 累計ヘッド温度最大 </summary>
        private static readonly string COLUMN_NAME_HEADTEMP_MAX = "head_max_temperature";
        /// <summary> 累計ヘッド温度最小 </summary>
        private static readonly string COLUMN_NAME_HEADTEMP_MIN = "head_min_temperature";

        #endregion データベースからカラム名
        #region SCからのJsonデータのオブジェクト・キー

        /// <summary> BasicSettingのオブジェクトキー </summary>
        private static readonly string JSON_OBJECT_USAGEINFO = "UsageInfo";
        /// <summary> 累計インク通電時間のキー </summary>
        private static readonly string JSON_KEY_TOTAL_ENERGIZATION = "TotalEnergizationTime";
        /// <summary> 累計電源ON時間のキー </summary>
        private static readonly string JSON_KEY_TOTAL_ON_TIME = "TotalOnTime";
        /// <summary> 累計印刷時間のキー </summary>
        private static readonly string JSON_KEY_TOTAL_PRINT_TIME = "TotalPrintTime";
        /// <summary> 累計待機時間のキー </summary>
        private static readonly string JSON_KEY_TOTAL_IDLE_TIME = "TotalIdleTime";
        /// <summary> 累計印刷面積のキー </summary>
        private static readonly string JSON_KEY_TOTAL_PRINT_AREA = "TotalPrintArea";
        /// <summary> 直近30日間の累計印刷面積のキー </summary>
        private static readonly string JSON_KEY_TOTAL_PRINT_30D = "TotalM2PrintedLast30days";
        /// <summary> 直近60日間の累計印刷面積のキー </summary>
        private static readonly string JSON_KEY_TOTAL_PRINT_60D = "TotalM2PrintedLast60days";
        /// <summary> 直近7日間のヘッドメンテ回数のキー </summary>
        private static readonly string JSON_KEY_HEAD_MAINTENANCE_TIMES_7D = "HeadMaintenanceTimesLast7days";
        /// <summary> 直近30日間のヘッドメンテ回数のキー </summary>
        private static readonly string JSON_KEY_HEAD_MAINTENANCE_TIMES_30D = "HeadMaintenanceTimesLast30days";
        /// <summary> 累計ヘッドメンテ回数のキー </summary>
        private static readonly string JSON_KEY_TOTAL_HEAD_MAINTENANCE_TIME = "TotalHeadMaintenanceTimesSinceSetup";
        /// <summary> ヘッド温度記録のオブジェクトキー </summary>
        private static readonly string JSON_OBJECT_HEAD_TEMP = "HeadTemperatureRecorded";
        /// <summary> 最大ヘッド温度のキー </summary>
        private static readonly string JSON_KEY_HEAD_TEMP_MAX = "MaximumHeadTemperature";
        /// <summary> 最小ヘッド温度のキー </summary>
        private static readonly string JSON_KEY_HEAD_TEMP_MIN = "MinimumHeadTemperature";
        /// <summary> 基本情報のオブジェクトキー </summary>
        private static readonly string JSON_OBJECT_BASIC = "BasicSettings";
        /// <summary> 語学情報のオブジェクトキー </summary>
        private static readonly string JSON_KEY_LANGUAGE = "Language";
        /// <summary> メンテナンス情報のオブジェクトキー </summary>
        private static readonly string JSON_OBJECT_MAINTENANCE = "MaintenanceInfo";
        /// <summary> 初回充填二時刻のオブジェクトキー </summary>
        private static readonly string JSON_KEY_FIRST_BOOT = "InitialFillingDateTime";

        #endregion SCからのJsonデータのオブジェクト・キー

        /// <summary>
        /// The table data is not examined; only extraParam is passed on, so the shared base rule
        /// decides whether this data needs sending.
        /// </summary>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam) {
            return base.CommonCheckUpdate(extraParam);
        }

        /// <summary>
        /// Fills contents with at most one JObject and returns a status code. ERROR_PARAM means
        /// data is null, usage_info is absent or the language is unknown. ERROR_FATAL means a
        /// lookup, cast or conversion threw. ERROR_DB_INVALID_DATA means one or more columns were
        /// missing, and SUCCESS means everything was read. Only the ERROR_DB_INVALID_DATA case
        /// still places the sections that were filled into contents; the other error returns leave
        /// contents null.
        /// </summary>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents) {
            /*****
             * listData[ 0 ]
             * ●Object名：BasicSettings
             * BasicSettings
             * -> Language
             * -> UsageInfo
             *        -> TotalEnergizationTime
             *        -> TotalOnTime
             *        -> TotalPrintTime
             *        -> TotalIdleTime
             *        -> TotalPrintArea
             *        -> TotalM2PrintedLast30days
             *        -> TotalM2PrintedLast60days
             *        -> HeadMaintenanceTimesLast7days
             *        -> HeadMaintenanceTimesLast30days
             *        -> TotalHeadMaintenanceTimesSinceSetup
             *        -> HeadTemperatureRecorded
             *        ->  MaximumHeadTemperature
             *        ->  MinimumHeadTemperature
             * -> MaintenanceInfo
             *        ->  InitialFillingDateTime
             */

            contents = null;
            // Three section builders. A section is attached to the output only if something was
            // added to it, so an empty builder leaves its key out entirely.
            JObject usage = new JObject();
            JObject firstBoot = new JObject();
            JObject basicInfo = new JObject();
            // Starts as SUCCESS and is only ever lowered to ERROR_DB_INVALID_DATA by a failed
            // lookup; the early returns below bypass it.
            int result = SUCCESS;


            // A null dictionary returns before any work, with contents still null.
            if( data == null) {
                return ERROR_PARAM;
            }

            // usage_info is required, unlike maintenance_info, which is simply skipped when its
            // key is absent.
            if(!data.ContainsKey(GatewayTable.usage_info)) {
                return ERROR_PARAM;
            }


            // 84DBから語学情報取得
            try {
                // An empty usage_info array skips this whole block, so only maintenance data can
                // reach the output while result can stay SUCCESS.
                if(data.ContainsKey(GatewayTable.usage_info) && data[GatewayTable.usage_info].Length > 0) {
                    // Only the first row is used. If that element is not a DBDataFormatUsageInfo
                    // the cast throws and the catch below returns ERROR_FATAL.
                    DBDataFormatUsageInfo usageInfo = (DBDataFormatUsageInfo)data[GatewayTable.usage_info][0];
                    // 語学情報の処理
                    string language = null;
                    // A missing language column is logged and flagged, but the remaining lookups
                    // still run.
                    if(!usageInfo.FindValue(DB_USAGE_LANGUAGE, ref language)) {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "[DBDataFormatUsageInfo] Failed to get language -> " + DB_USAGE_LANGUAGE, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        int languageInt = ConvertLanguage(language);
                        // 84DBから語学情報取得失敗
                        if(languageInt == -1) {
                            // An unknown language string ends the method at once with ERROR_PARAM,
                            // dropping every section built so far and leaving contents null.
                            return ERROR_PARAM;
                        }
                        basicInfo.Add(JSON_KEY_LANGUAGE, new JValue(languageInt));
                    }
                    // 初回起動日時処理
                    string firstBootDateTime = null;
                    if(!usageInfo.FindValue(DB_USAGE_FIRST_BOOT, ref firstBootDateTime)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get firstBootDateTime -> " + DB_USAGE_FIRST_BOOT, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        // The stored time string goes through ConvertISO8601LocaolToGlobal before
                        // being sent; if that call throws, the catch below returns ERROR_FATAL.
                        firstBoot.Add(JSON_KEY_FIRST_BOOT, Common.Convert.ConvertISO8601LocaolToGlobal(firstBootDateTime));
                    }
                    // -- 使用状況 --
                    // 累計インク通電時間(累計電源ON時間の代用)
                    int totalEnergized = -1;
                    // The energized time is read as an int, and -1 doubles as the not-available
                    // marker checked before the idle calculation.
                    if(!usageInfo.FindValue(COLUMN_NAME_TOTAL_ENERGIZED, ref totalEnergized)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_ENERGIZED, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                        // Reset so the idle calculation below is skipped even if FindValue wrote
                        // to the variable before reporting failure.
                        totalEnergized = -1;
                    }
                    else {
                        usage.Add(JSON_KEY_TOTAL_ON_TIME, new JValue(totalEnergized)); // 累計インク通電時間は累計電源ON時間として使用
                        usage.Add(JSON_KEY_TOTAL_ENERGIZATION, new JValue(totalEnergized));
                    }
                    // 累計印刷時間
                    string totalPrintTime = null;
                    int totalPrint = -1;
                    // Print time is stored as text rather than a number, so it is read into a
                    // string and parsed below.
                    if(!usageInfo.FindValue(COLUMN_NAME_TOTAL_PRINT_TIME, ref totalPrintTime)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_PRINT_TIME, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        // "時:分" 形式から時の部分を取得
                        string[] printTimes = totalPrintTime.Split(':');
                        // Exactly one colon is required. For "123:45" the hours part 123 is sent
                        // and the minutes are dropped. Values such as "123" or "1:2:3" leave
                        // totalPrint at -1, omit TotalPrintTime and the idle time, and do not
                        // change result.
                        if(printTimes.Length == 2) {
                            if(int.TryParse(printTimes[0], out totalPrint)) {
                                usage.Add(JSON_KEY_TOTAL_PRINT_TIME, new JValue(totalPrint));
                            }
                            else {
                                totalPrint = -1;
                            }
                        }
                        else {
                            totalPrint = -1;
                        }
                    }
                    // 累計インク通電時間と累計印刷時間が取得できていれば累計待機時間を計算する
                    if(totalEnergized != -1 && totalPrint != -1) {
                        int idle = totalEnergized - totalPrint;
                        // A negative difference, where print time exceeds energized time, is left
                        // out rather than sent.
                        if(idle >= 0)
                            usage.Add(JSON_KEY_TOTAL_IDLE_TIME, new JValue(idle));
                    }
                    // 累計印刷面積
                    double totalPrintArea = -1;
                    if(!usageInfo.FindValue(COLUMN_NAME_TOTAL_PRINT_AREA, ref totalPrintArea)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_PRINT_AREA, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        // Area is rounded half up to an int by adding 0.5 and truncating: 12.5
                        // becomes 13 and 12.49 becomes 12. The 30-day and 60-day areas below use
                        // the same rule.
                        usage.Add(JSON_KEY_TOTAL_PRINT_AREA, new JValue((int)(totalPrintArea + 0.5)));
                    }
                    // 直近30日間の累計印刷面積
                    double total30 = -1;
                    if(!usageInfo.FindValue(COLUMN_NAME_TOTAL_PRINT_30D, ref total30)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_PRINT_30D, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        int total30Int = (int)(total30 + 0.5);  // 四捨五入
                        usage.Add(JSON_KEY_TOTAL_PRINT_30D, new JValue(total30Int));
                    }
                    // 直近60日間の累計印刷面積
                    double total60 = -1;
                    if(!usageInfo.FindValue(COLUMN_NAME_TOTAL_PRINT_60D, ref total60)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_PRINT_60D, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        int total60Int = (int)(total60 + 0.5);  // 四捨五入
                        usage.Add(JSON_KEY_TOTAL_PRINT_60D, new JValue(total60Int));
                    }
                }
            }
            catch(Exception e) {
                // Any exception in the usage block, including a failed cast, returns ERROR_FATAL
                // with contents still null, so nothing read so far is sent.
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.Fatal);
                return ERROR_FATAL;
            }


            // メンテ情報DBから情報取得
            try {
                // ヘッド温度の処理
                if(data.ContainsKey(GatewayTable.maintenance_info) && data[GatewayTable.maintenance_info].Length > 0) {
                    // Only the first maintenance_info row is read. All of its values go into the
                    // UsageInfo section rather than a section of their own.
                    DBDataFormatMaintenanceInfo maintenanceInfo = (DBDataFormatMaintenanceInfo)data[GatewayTable.maintenance_info][0];
                    // ヘッド温度
                    int maxHeadTemp = -1;
                    int minHeadTemp = -1;
                    // Because of ||, the minimum is looked up only when the maximum was found.
                    // HeadTemperatureRecorded is added only as a complete max/min pair.
                    if(!maintenanceInfo.FindValue(COLUMN_NAME_HEADTEMP_MAX, ref maxHeadTemp) || !maintenanceInfo.FindValue(COLUMN_NAME_HEADTEMP_MIN, ref minHeadTemp)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> Head_max/min_temperature", LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        JObject head = new JObject();
                        head.Add(JSON_KEY_HEAD_TEMP_MAX, new JValue(maxHeadTemp));
                        head.Add(JSON_KEY_HEAD_TEMP_MIN, new JValue(minHeadTemp));
                        usage.Add(JSON_OBJECT_HEAD_TEMP, head);
                    }
                    // 直近7日間のヘッドメンテ回数
                    int times7 = -1;
                    if(!maintenanceInfo.FindValue(COLUMN_NAME_HEAD_MAINTENANCE_TIMES_7D, ref times7)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_HEAD_MAINTENANCE_TIMES_7D, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        usage.Add(JSON_KEY_HEAD_MAINTENANCE_TIMES_7D, new JValue(times7));
                    }
                    // 直近30日間のヘッドメンテ回数
                    int times30 = -1;
                    if(!maintenanceInfo.FindValue(COLUMN_NAME_HEAD_MAINTENANCE_TIMES_30D, ref times30)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_HEAD_MAINTENANCE_TIMES_30D, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        usage.Add(JSON_KEY_HEAD_MAINTENANCE_TIMES_30D, new JValue(times30));
                    }
                    // 累計ヘッドメンテ回数
                    int totalTimes = -1;
                    if(!maintenanceInfo.FindValue(COLUMN_NAME_TOTAL_HEAD_MAINTENANCE_TIME, ref totalTimes)) {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_TOTAL_HEAD_MAINTENANCE_TIME, LogLevel.Fatal);
                        result = ERROR_DB_INVALID_DATA;
                    }
                    else {
                        usage.Add(JSON_KEY_TOTAL_HEAD_MAINTENANCE_TIME, new JValue(totalTimes));
                    }
                }
            }
            catch(Exception e) {
                // A failure here also discards the usage data read earlier, returning ERROR_FATAL
                // with contents null.
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "[DBDataFormatMaintenanceInfo] " + e.Message, LogLevel.Fatal);
                return ERROR_FATAL;
            }

            // 送信するデータを構築
            contents = new JObject[1];
            // The final document combines whichever sections received data, in the order
            // BasicSettings, UsageInfo, MaintenanceInfo.
            JObject json = new JObject();
            // 基本情報
            if(basicInfo.Count > 0) {
                // new JObject(basicInfo) adds a deep copy of the language section rather than the
                // builder itself.
                json.Add(JSON_OBJECT_BASIC, new JObject(basicInfo));
            }
            // 使用状況情報
            if(usage.Count > 0) {
                json.Add(JSON_OBJECT_USAGEINFO, usage);
            }
            // メンテナンス情報
            if(firstBoot.Count > 0) {
                json.Add(JSON_OBJECT_MAINTENANCE, firstBoot);
            }
            // data[]が空なら中身のないデータになるからnullを代入
            if(json.Count <= 0) {
                // When all three sections were empty, contents is null rather than a one-element
                // array holding an empty object. This can happen together with
                // ERROR_DB_INVALID_DATA.
                contents = null;
            }
            else {
                contents[0] = json;
            }
            // At this point result is SUCCESS or ERROR_DB_INVALID_DATA; the latter still comes
            // with whatever sections were filled.
            return result;
        }


        /// <summary>
        /// 言語情報取得
        /// </summary>
        /// <param name="languageStr">言語情報</param>
        /// <returns>SCから送ってくる言語情報</returns>
        private int ConvertLanguage(String languageStr) {
            // Looks languageStr up in LanguageDefinition.LanguageIdSet and returns its id, or -1
            // when the string is not a key; MakeJson treats -1 as an invalid parameter.
            int languageInt = -1;
            if(LanguageDefinition.LanguageIdSet.ContainsKey(languageStr)) {
                languageInt = LanguageDefinition.LanguageIdSet[languageStr];
            }
            return languageInt;
        }
    }
}
