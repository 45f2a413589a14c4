/*
 * Turns spare-parts rows from the spare_parts_info table into one MaintenanceInfo JSON object with
 * up to three arrays: head management entries, lifetime part statuses and replacement-history
 * entries. MakeJson first calls ConvertDBInfoToDictionary, which groups valid rows by part id into
 * the shared _partsDictionary and copies each head-part row to its paired lifetime id. The three
 * Get methods then pick ids from the static tables and sort each list in place, newest first. The
 * lists they return are the same list objects held in _partsDictionary, so a sort done by one
 * method is seen by the others. CheckPartsLifeTime and GetNearEndDays turn a change date and a
 * recommended interval into a day count and a status code.
 */
using static PCAgentForSCV7000.Common;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// _partsDictionary is cleared and refilled on every MakeJson call, so each result depends only
    /// on the rows passed to that call.
    /// </summary>
    internal class JsonParserPartsDay : JsonDataParser
    {
        /********************************************************************/
        /* 変数宣言 */

        /* センサのカウンターの種別 */
        private static readonly int COUNTER_TYPE_DAY = 1;
        /* 交換履歴の上限値 */
        private static readonly int PARTS_HISTORY_MAX = 5;

        /* JSON用 文字列 */
        /* ヘッド管理タグ */
        private static readonly string JSON_OBJECT_MAINTENANCEINFO = "MaintenanceInfo";
        /// <summary>
        /// Array key inside MaintenanceInfo; each element holds Position, HeadID and SetDateTime
        /// for one head part id that has at least one row.
        /// </summary>
        private static readonly string JSON_ARRAY_HEADMANAGE = "HeadManageInfo";
        private static readonly string JSON_KEY_POSITION = "Position";
        private static readonly string JSON_KEY_HEAD_ID = "HeadID";
        private static readonly string JSON_KEY_SET_DATETIME = "SetDateTime";
        /// <summary>
        /// Status codes returned by CheckPartsLifeTime and written to the Status field: UNKNOWN
        /// when the unit or limit gives no usable day count, otherwise NORMAL, NEAR_END or END
        /// depending on elapsed days.
        /// </summary>
        public static readonly int STATUS_UNKNOWN = 0;
        public static readonly int STATUS_NORMAL = 1;
        public static readonly int STATUS_NEAR_END = 2;
        public static readonly int STATUS_END = 3;
        /* 寿命部品情報タグ */
        private static readonly string JSON_LIFETIME_PARTS_INFO = "LifetimePartsInfo";
        /// <summary>
        /// Keys of each LifetimePartsInfo element; PartID and Count are also reused by the
        /// replacement-history entries.
        /// </summary>
        private static readonly string JSON_KEY_PARTS_ID = "PartID";
        private static readonly string JSON_KEY_COUNT = "Count";
        private static readonly string JSON_KEY_STATUS = "Status";
        private static readonly string JSON_KEY_LAST_DATETIME = "LastDateTime";
        /* 消耗品交換履歴タグ */
        private static readonly string JSON_OBJECT_EXCHANGE = "PartsReplaceHistory";
        /// <summary>
        /// Keys used only in replacement-history entries.
        /// </summary>
        private static readonly string JSON_KEY_HISTORY_NUMBER = "Number";
        private static readonly string JSON_KEY_DATETIME = "DateTime";

        /// <summary>
        /// Column names read from each DBDataFormatSparePartsInfo row through FindValue; a row is
        /// dropped if any of these columns is not found.
        /// </summary>
        private static readonly string COLUMN_NAME_SPARE_PARTS = "spare_parts_id";
        private static readonly string COLUMN_NAME_CHANGE_DATETIME = "changed_datetime";
        private static readonly string COLUMN_NAME_HEAD_ID = "dedicated_id";
        private static readonly string COLUMN_NAME = "relate_component_parts";
        private static readonly string COLUMN_LIMIT = "recommended_exchange";
        private static readonly string COLUMN_LIMIT_UNIT = "exchange_value_unit";
        private static readonly string COLUMN_REASON = "reason";
        /** 寿命部品情報計算用 増減値 */
        private static readonly string COLUMN_COUNTER_VALUE = "counter_value";
        /** 寿命部品情報計算用 増減単位 */
        private static readonly string COLUMN_COUNTER_UNIT = "counter_unit";

        /* 寿命部品テーブル */
        public static Dictionary<string, int> _lifePartsDictionary = new Dictionary<string, int>()
        {
            { "21", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "駆動ベルト" */
            { "22", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "データメモリー" */
            { "23", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "エンコーダフィルム" */
            { "24", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "圧電効果フィルタ" */
            /* 第二色目編 */
            { "25", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "駆動ベルト" */
            { "26", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "データメモリー" */
            { "27", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "エンコーダフィルム" */
            { "28", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "圧電効果フィルタ" */
            /* プリント系 */
            { "31", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッド" */
            /* キャッピング系 */
            { "51", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "印刷ヘッドワイパー（フェルト）" */
            /* ユニット系 */
            { "65", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "吸引フィルター" */
            { "66", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ドレンチューブフィルタ" */
            /* キャリッジ系 */
            { "71", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドCR　F.F.C.　フラットフレキ" */
            { "72", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "電源CR　F.F.C.　フラットフレキ" */
            /* 搬送系 */
            { "A0", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ローラ（1st）" */
            { "A2", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ローラ（上）" */
            { "A3", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ローラ（下）" */
            { "A5", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ローラ（脱着）" */
            { "B1", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "送りローラ　1st" */
            { "B3", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "送りローラ　2nd" */
            { "B4", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "送りローラ　3rd" */
            { "B5", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "送りローラ　4th" */
            { "B6", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ローラ（脱着ユニット）" */
            { "C1", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドプレート" */
            { "C2", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "吸着スポンジ" */
            /* メンテナンステーブル */
            { "D1", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "印刷ヘッドワイパー交換" */
            { "D2", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "吸引フィルター交換" */
            { "D3", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "排気ファンフィルタ交換" */
            { "D9", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ドレンチューブフィルター交換" */
            { "E1", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ドロッパー詰まり点検" */
            { "E2", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "インク循環動作" */
            { "E3", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "手動クリーニング" */
            { "E7", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "FFC内蔵チューブ交換" */
            { "E8", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドCR　F.F.C.　フラットフレキ" */
            { "E9", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "電源CR　F.F.C.　フラットフレキ" */
            { "EA", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "シングルビーム研磨動作" */
            { "EB", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドプレート3点研磨動作" */
            { "ED", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "on-line間隙測定（止め具位置調整）" */
            { "EE", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "puls間隙測定方法 (止め具位置調整）" */
            /* 使用目安 */
            { "F8", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "不吐始動作" */
            /* IQ/OQ結果 */
            { "M01", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "マジックスプレー、黒板消し" */
            { "M02", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッド・ヘッドキャリア・電源キャリア掃除" */
            { "M03", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドプレート側面掃除" */
            { "M04", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ガイドバー部分掃除、洗浄" */
            { "M05", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "エポキシ樹脂剥離" */
            { "M06", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ヘッドキャップピン掃除" */
            { "M07", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ハーブスルースタート装置部分掃除" */
            { "M08", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "ベッダー本体部分掃除、排紙　ローラ周辺掃除" */
            { "M09", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "パレット前面　１st.上面掃除" all */
            { "M10", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "基板類の固定状態、ケーブルの接続確認" */
            { "M11", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "搬送ローラのゴムベルトへのインク付着状況確認" */
            { "M12", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "排気ファン  動作確認" */
            { "U01", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "SUPPORT AREA” ではそのまま１日１回可動させる。" */
            { "U02", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "「サポートエリア」20分経過で下降させる" */
            { "U03", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "１日一回点検表記入用紙　と　確認項目一覧（⑤）" */
            { "U04", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "シフト開始前点検表（①）" */
            { "U05", JsonParserPartsDay.COUNTER_TYPE_DAY }, /* "エラーログ表（⑨）" */
        };

        /* ヘッド管理テーブル */
        public static Dictionary<string, HeadPartsData> _headPartsChangeList = new Dictionary<string, HeadPartsData>()
        {
            {/*"駆動ベルト"*/"00", new HeadPartsData(1, "21")},
            {/*"データメモリー"*/"02", new HeadPartsData(2, "22")},
            {/*"エンコーダフィルム"*/"03", new HeadPartsData(3, "23")},
            {/*"圧電効果フィルタ"*/"04", new HeadPartsData(4, "24")},
            {/*"駆動ベルト"*/"05", new HeadPartsData(5, "25")},
            {/*"データメモリー"*/"06", new HeadPartsData(6, "26")},
            {/*"エンコーダフィルム"*/"07", new HeadPartsData(7, "27")},
            {/*"圧電効果フィルタ"*/"08", new HeadPartsData(8, "28")},
        };
        /// <summary>
        /// Head part ids scanned by GetHeadData; each id here is also a key of
        /// _headPartsChangeList, which the head loop in MakeJson indexes without a ContainsKey
        /// check.
        /// </summary>
        public static List<string> _headPartsDateTimeList = new List<string>()
        {
            "00",
            "02",
            "03",
            "04",
            "05",
            "06",
            "07",
            "08",
        };

        /* 基本部品テーブル */
        private List<string> _ServiceMaintenanceParts = new List<string>()
        {
            { "21" }, /* "駆動ベルト" */
            { "22" }, /* "データメモリー" */
            { "23" }, /* "エンコーダフィルム" */
            { "24" }, /* "圧電効果フィルタ" */
            /* 第二色目編 */
            { "25" }, /* "駆動ベルト" */
            { "26" }, /* "データメモリー" */
            { "27" }, /* "エンコーダフィルム" */
            { "28" }, /* "圧電効果フィルタ" */
            /* プリント系 */
            { "31" }, /* "ヘッド" */
            /* キャッピング系 */
            { "51" }, /* "印刷ヘッドワイパー（フェルト）" */
            /* ユニット系 */
            { "65" }, /* "吸引フィルター" */
            { "66" }, /* "ドレンチューブフィルタ" */
            /* キャリッジ系 */
            { "71" }, /* "ヘッドCR　F.F.C.　フラットフレキ" */
            { "72" }, /* "電源CR　F.F.C.　フラットフレキ" */
            /* 搬送系 */
            { "A0" }, /* "ローラ（1st）" */
            { "A2" }, /* "ローラ（上）" */
            { "A3" }, /* "ローラ（下）" */
            { "A5" }, /* "ローラ（脱着）" */
            { "B1" }, /* "送りローラ　1st" */
            { "B3" }, /* "送りローラ　2nd" */
            { "B4" }, /* "送りローラ　3rd" */
            { "B5" }, /* "送りローラ　4th" */
            { "B6" }, /* "ローラ（脱着ユニット）" */
            { "C1" }, /* "ヘッドプレート" */
            { "C2" }, /* "吸着スポンジ" */
            /* メンテナンステーブル */
            { "D1" }, /* "印刷ヘッドワイパー交換" */
            { "D2" }, /* "吸引フィルター交換" */
            { "D3" }, /* "排気ファンフィルタ交換" */
            { "D9" }, /* "ドレンチューブフィルター交換" */
            { "E1" }, /* "ドロッパー詰まり点検" */
            { "E2" }, /* "インク循環動作" */
            { "E3" }, /* "手動クリーニング" */
            { "E7" }, /* "FFC内蔵チューブ交換" */
            { "E8" }, /* "ヘッドCR　F.F.C.　フラットフレキ" */
            { "E9" }, /* "電源CR　F.F.C.　フラットフレキ" */
            { "EA" }, /* "シングルビーム研磨動作" */
            { "EB" }, /* "ヘッドプレート3点研磨動作" */
            { "ED" }, /* "on-line間隙測定（止め具位置調整）" */
            { "EE" }, /* "puls間隙測定方法 (止め具位置調整）" */
            /* 使用目安 */
            { "F8" }, /* "不吐始動作" */
            /* IQ/OQ結果 */
            { "M01" }, /* "マジックスプレー、黒板消し" */
            { "M02" }, /* "ヘッド・ヘッドキャリア・電源キャリア掃除" */
            { "M03" }, /* "ヘッドプレート側面掃除" */
            { "M04" }, /* "ガイドバー部分掃除、洗浄" */
            { "M05" }, /* "エポキシ樹脂剥離" */
            { "M06" }, /* "ヘッドキャップピン掃除" */
            { "M07" }, /* "ハーブスルースタート装置部分掃除" */
            { "M08" }, /* "ベッダー本体部分掃除、排紙　ローラ周辺掃除" */
            { "M09" }, /* "パレット前面　１st.上面掃除" all */
            { "M10" }, /* "基板類の固定状態、ケーブルの接続確認" */
            { "M11" }, /* "搬送ローラのゴムベルトへのインク付着状況確認" */
            { "M12" }, /* "排気ファン  動作確認" */
            { "U01" }, /* "SUPPORT AREA” ではそのまま１日１回可動させる。" */
            { "U02" }, /* "「サポートエリア」20分経過で下降させる" */
            { "U03" }, /* "１日一回点検表記入用紙　と　確認項目一覧（⑤）" */
            { "U04" }, /* "シフト開始前点検表（①）" */
            { "U05" }, /* "エラーログ表（⑨）" */
        };

        /// <summary>
        /// Rows grouped by part id; a head part row appears both under its own id and under its
        /// paired lifetime id.
        /// </summary>
        private Dictionary<string, List<PartsData>> _partsDictionary = new Dictionary<string, List<PartsData>>();

        /********************************************************************/
        public JsonParserPartsDay(DataType type) : base(type)
        {
        }

        /// <summary>
        /// Ignores data and decides only from extraParam through the base CommonCheckUpdate.
        /// </summary>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            return CommonCheckUpdate(extraParam);
        }

        /// <summary>
        /// Returns SUCCESS, ERROR_PARAM, ERROR_NO_TARGET_OBJECT or ERROR_FATAL; contents is set to
        /// a one-element array only when the method reaches its end, so the early SUCCESS returns
        /// leave it null.
        /// </summary>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            contents = null;

            /* 引数チェック */
            if (null == data)
            {
                // A null table map is rejected before any parsing, with contents still null.
                return JsonDataParser.ERROR_PARAM;
            }

            // Filled section by section; a section whose array ends up empty is not added, so the
            // object may hold anywhere from zero to three keys.
            JObject maintenanceInfo = new JObject();

            try
            {
                object[] dbInfo;
                // Without the spare parts table there is nothing to convert, which is reported as
                // ERROR_NO_TARGET_OBJECT.
                if (!data.ContainsKey(GatewayTable.spare_parts_info))
                {
                    return JsonDataParser.ERROR_NO_TARGET_OBJECT;
                }

                if (data[GatewayTable.spare_parts_info].Length < 0)
                {
                    return JsonDataParser.ERROR_NO_TARGET_OBJECT;
                }
                else
                {
                    dbInfo = data[GatewayTable.spare_parts_info];
                }

                // Must run before the Get methods, which only read _partsDictionary; its return
                // value is not used.
                ConvertDBInfoToDictionary(dbInfo);

                /* ヘッド管理情報 */
                Dictionary<string, List<PartsData>> parts;
                // Head ids that have rows, each list sorted newest first, so index 0 is the latest
                // install.
                parts = GetHeadData();
                // No head rows means SUCCESS with contents null, even when lifetime or history
                // rows exist, because the later sections are never reached.
                if (parts.Count == 0)
                {
                    return JsonDataParser.SUCCESS;
                }

                JArray headManageInfo = new JArray();
                try
                {

                    // Each element takes HeadID and SetDateTime from the newest row only; older
                    // rows of the same head id are not written here.
                    foreach (KeyValuePair<string, List<PartsData>> kvp in parts)
                    {
                        if (kvp.Value.Count > 0)
                        {
                            JObject headObj = new JObject();
                            // Position comes from the head management table entry for this id.
                            headObj.Add(JSON_KEY_POSITION, new JValue((long)(_headPartsChangeList[kvp.Key].Position)));
                            headObj.Add(JSON_KEY_HEAD_ID, new JValue(kvp.Value[0].DedicatedId));
                            string datetimeString = Common.Convert.ConvertDatetimeToUTCString(kvp.Value[0].ChangeDateTimeObj);

                            headObj.Add(JSON_KEY_SET_DATETIME, new JValue(datetimeString));

                            // Adds a copy of headObj built by the JObject copy constructor.
                            headManageInfo.Add(new JObject(headObj));
                        }
                    }
                    if (headManageInfo.Count > 0)
                    {
                        maintenanceInfo.Add(JSON_ARRAY_HEADMANAGE, headManageInfo);
                    }
                }
                catch (Exception e)
                {
                    // An error here is logged and the head array is left out, but the lifetime and
                    // history sections still run.
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                    /* 失敗してもスルー */
                }


                Dictionary<string, List<PartsData>> partsChangeDict;
                // Lifetime ids that have rows; for a head id such as "00" this includes the rows
                // copied under its paired id, here "21".
                partsChangeDict = GetPartsChangeData();

                if (parts.Count > 0)
                {
                    JArray partsChange = new JArray();
                    try
                    {
                        foreach (KeyValuePair<string, List<PartsData>> kvp in partsChangeDict)
                        {
                            if (kvp.Value.Count > 0)
                            {
                                JObject partChangeObj = new JObject();
                                // Any exception inside this loop, including one from this id
                                // conversion, is caught below and leaves out the whole lifetime
                                // array, not just this entry.
                                partChangeObj.Add(JSON_KEY_PARTS_ID, new JValue((long)PartsIdDefinition.PartsIdConverter[kvp.Key]));

                                String partsId = kvp.Key;
                                PartsData partData = kvp.Value[0];
                                if (_lifePartsDictionary.ContainsKey(partsId))
                                {
                                    int daysElapsed = 0;
                                    // Uses the newest row's change date, limit and unit. For
                                    // example, unit "month" with limit 6 gives 180 limit days and
                                    // a near-end threshold of 166, so a change 170 days ago gives
                                    // Count 170 and STATUS_NEAR_END.
                                    int status = CheckPartsLifeTime(partData.ChangeDateTimeObj, partData.ExchangeLimit, partData.ExchangeLimitUnit, out daysElapsed);
                                    partChangeObj.Add(JSON_KEY_COUNT, new JValue(daysElapsed));
                                    partChangeObj.Add(JSON_KEY_STATUS, new JValue(status));

                                    string datetimeString = Common.Convert.ConvertDatetimeToUTCString(partData.ChangeDateTimeObj);
                                    partChangeObj.Add(JSON_KEY_LAST_DATETIME, new JValue(datetimeString));

                                    partsChange.Add(new JObject(partChangeObj));
                                }
                            }
                        }
                        if (partsChange.Count > 0)
                        {
                            maintenanceInfo.Add(JSON_LIFETIME_PARTS_INFO, partsChange);
                        }
                    }
                    catch (Exception e)
                    {
                        // Logged only; the history section still runs.
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                        /* 失敗してもスルー */
                    }
                }

                /* 交換履歴 */
                Dictionary<string, List<PartsData>> partsDict;
                // Same ids as the lifetime table; the lists are already sorted newest first by the
                // earlier calls and are sorted again here.
                partsDict = GetServiceMaintenancePartsData();
                if (partsDict.Count == 0)
                {
                    return JsonDataParser.SUCCESS;
                }

                JArray replaceHistory = new JArray();
                try
                {
                    foreach (KeyValuePair<string, List<PartsData>> kvp in partsDict)
                    {
                        if (kvp.Value.Count > 0)
                        {
                            string partsId = kvp.Key;
                            List<PartsData> list = kvp.Value;

                            /* 一応２つ以上 */
                            if (list.Count >= 2 && _lifePartsDictionary.ContainsKey(partsId))
                            {
                                /* 履歴は最大数まで */
                                for (int i = 1; i < PARTS_HISTORY_MAX + 1; i++)
                                {
                                    /* 件数が要素数に足りなければTerminate */
                                    if (list.Count <= i)
                                    {
                                        break;
                                    }

                                    JObject partsObj = new JObject();
                                    // Number is written as 0 for every entry.
                                    partsObj.Add(JSON_KEY_HISTORY_NUMBER, new JValue(0));
                                    partsObj.Add(JSON_KEY_PARTS_ID, new JValue((long)PartsIdDefinition.PartsIdConverter[partsId]));

                                    {
                                        // data2 is the newer row and data1 the older one. Changes
                                        // 100 and 70 days ago give Count 30 and the DateTime of
                                        // the older change; the cast to int truncates the
                                        // fractional days.
                                        PartsData data2 = list[i - 1];
                                        PartsData data1 = list[i];
                                        int daysBetweenChanges = (int)(data2.ChangeDateTimeObj - data1.ChangeDateTimeObj).TotalDays;
                                        partsObj.Add(JSON_KEY_COUNT, new JValue(daysBetweenChanges));
                                        string datetimeString = Common.Convert.ConvertDatetimeToUTCString(data1.ChangeDateTimeObj);
                                        partsObj.Add(JSON_KEY_DATETIME, new JValue(datetimeString));
                                        replaceHistory.Add(new JObject(partsObj));
                                    }

                                }
                            }
                        }
                    }

                    /* もしかしたらこのデータが無い可能性もあり得る */
                    if (replaceHistory.Count > 0)
                    {
                        // Added only when at least one id had two or more rows.
                        maintenanceInfo.Add(JSON_OBJECT_EXCHANGE, replaceHistory);
                    }
                }
                catch (Exception e)
                {
                    // Unlike the other two sections, a failure here ends the call with ERROR_FATAL
                    // and contents null.
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                    return JsonDataParser.ERROR_FATAL;
                }

                /* JSON配列にセット */
                contents = new JObject[1];
                contents[0] = new JObject();
                // The one result object wraps the three sections under MaintenanceInfo.
                contents[0].Add(JSON_OBJECT_MAINTENANCEINFO, maintenanceInfo);

            }
            catch (Exception e)
            {
                // Catches errors outside the section handlers, such as an element that fails the
                // DBDataFormatSparePartsInfo cast in ConvertDBInfoToDictionary.
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return JsonDataParser.ERROR_FATAL;
            }

            return JsonDataParser.SUCCESS;
        }

        /*******************************************************************/

        private int ConvertDBInfoToDictionary(object[] data)
        {
            // Cleared first so that rows from a previous call are not mixed in.
            _partsDictionary.Clear();
            int result = 0;

            // The foreach casts every element to DBDataFormatSparePartsInfo; an element of another
            // type throws and ends MakeJson with ERROR_FATAL.
            foreach (DBDataFormatSparePartsInfo dbTable in data)
            {
                string tempStr = "";
                // The nesting below keeps a row only if parts id, change time, head id, name,
                // limit, unit and reason are all found. The id, change time and name must also be
                // non-empty, while head id may be empty and reason may be null. Any failed check
                // drops the row without logging.
                if (dbTable.FindValue(COLUMN_NAME_SPARE_PARTS, ref tempStr) == true)
                {
                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        /* 部品ID */
                        string sparePartsId = tempStr;

                        string tempStr2 = "";
                        if (dbTable.FindValue(COLUMN_NAME_CHANGE_DATETIME, ref tempStr2) == true)
                        {
                            if (!string.IsNullOrEmpty(tempStr2))
                            {
                                /* 交換日 */
                                string changedDateTimeString = tempStr2;

                                DateTime changedDateTime = new DateTime();
                                try
                                {
                                    // Must match one of Connector.ISO8601DateTimeFormats exactly
                                    // under the invariant culture; an unparsable value skips the
                                    // row through continue.
                                    changedDateTime = DateTime.ParseExact(tempStr2, Connector.ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                                string tempStr3 = "";
                                if (dbTable.FindValue(COLUMN_NAME_HEAD_ID, ref tempStr3) == true)
                                {
                                    /* ヘッドID */
                                    string headID = tempStr3;

                                    string tempStr4 = "";
                                    if (dbTable.FindValue(COLUMN_NAME, ref tempStr4) == true)
                                    {
                                        if (!string.IsNullOrEmpty(tempStr4))
                                        {
                                            /* 部品名 */
                                            string partsName = tempStr4;

                                            int tempInt5 = 0;
                                            if (dbTable.FindValue(COLUMN_LIMIT, ref tempInt5) == true)
                                            {
                                                /* 推奨値 */
                                                int changeLimit = tempInt5;

                                                string tempStr6 = "month";
                                                if (dbTable.FindValue(COLUMN_LIMIT_UNIT, ref tempStr6) == true)
                                                {
                                                    /* 単位 */
                                                    string changeUnit = tempStr6;

                                                    string tempStr7 = null;
                                                    /* nullable */
                                                    if (dbTable.FindValue(COLUMN_REASON, ref tempStr7) == true)
                                                    {
                                                        /* 変更理由 */
                                                        string changeReason = tempStr7;

                                                        double counterValue = -0.1;
                                                        string counterUnit = null;
                                                        // Duplicate rows for the same id are all appended;
                                                        // nothing is deduplicated.
                                                        if (_partsDictionary.ContainsKey(sparePartsId))
                                                        {
                                                            _partsDictionary[sparePartsId].Add(new PartsData(changedDateTimeString, changedDateTime, headID, partsName, changeLimit, changeUnit, changeReason, counterValue, counterUnit));
                                                        }
                                                        else
                                                        {
                                                            List<PartsData> list = new List<PartsData> { new PartsData(changedDateTimeString, changedDateTime, headID, partsName, changeLimit, changeUnit, changeReason, counterValue, counterUnit) };
                                                            _partsDictionary.Add(sparePartsId, list);
                                                        }

                                                        /* ヘッドのセンサー、トランスは寿命部品なので消耗品交換履歴→寿命部品へデータを入れる */
                                                        if (_headPartsChangeList.ContainsKey(sparePartsId))
                                                        {
                                                            // For example, a row for "00" is also stored under
                                                            // "21", so the head part is counted as a lifetime
                                                            // part as well; the copy keeps the head row's values
                                                            // unchanged.
                                                            string anotherCounterPartsId = _headPartsChangeList[sparePartsId].AnotherCounterPartsId;
                                                            if (_partsDictionary.ContainsKey(anotherCounterPartsId))
                                                            {
                                                                _partsDictionary[anotherCounterPartsId].Add(new PartsData(changedDateTimeString, changedDateTime, headID, partsName, changeLimit, changeUnit, changeReason, counterValue, counterUnit));
                                                            }
                                                            else
                                                            {
                                                                List<PartsData> list = new List<PartsData> { new PartsData(changedDateTimeString, changedDateTime, headID, partsName, changeLimit, changeUnit, changeReason, counterValue, counterUnit) };
                                                                _partsDictionary.Add(anotherCounterPartsId, list);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Scans ids in _headPartsDateTimeList order and sorts each found list in place, newest
        /// first, so the caller and the other Get methods share the sorted order.
        /// </summary>
        private Dictionary<string, List<PartsData>> GetHeadData()
        {
            Dictionary<string, List<PartsData>> result = new Dictionary<string, List<PartsData>>();
            foreach (string partsId in _headPartsDateTimeList)
            {
                if (_partsDictionary.ContainsKey(partsId))
                {
                    _partsDictionary[partsId].Sort((PartsData c1, PartsData c2) => c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj));
                    // A key with an empty list is skipped; the lists built by
                    // ConvertDBInfoToDictionary always start with one row.
                    if (_partsDictionary[partsId].Count > 0)
                    {
                        result.Add(partsId, _partsDictionary[partsId]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern over the _lifePartsDictionary keys; its int values are not read here.
        /// </summary>
        private Dictionary<string, List<PartsData>> GetPartsChangeData()
        {
            Dictionary<string, List<PartsData>> result = new Dictionary<string, List<PartsData>>();

            foreach (KeyValuePair<string, int> kvp in _lifePartsDictionary)
            {
                string partsId = kvp.Key;
                if (_partsDictionary.ContainsKey(partsId))
                {
                    _partsDictionary[partsId].Sort((PartsData c1, PartsData c2) => c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj));
                    if (_partsDictionary[partsId].Count > 0)
                    {
                        result.Add(partsId, _partsDictionary[partsId]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern over _ServiceMaintenanceParts, which holds the same ids as
        /// _lifePartsDictionary.
        /// </summary>
        private Dictionary<string, List<PartsData>> GetServiceMaintenancePartsData()
        {
            Dictionary<string, List<PartsData>> result = new Dictionary<string, List<PartsData>>();
            foreach (string partsId in _ServiceMaintenanceParts)
            {
                if (_partsDictionary.ContainsKey(partsId))
                {
                    _partsDictionary[partsId].Sort((PartsData c1, PartsData c2) => c2.ChangeDateTimeObj.CompareTo(c1.ChangeDateTimeObj));
                    if (_partsDictionary[partsId].Count > 0)
                    {
                        result.Add(partsId, _partsDictionary[partsId]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Count is whole days since the change, truncated, but the status compares fractional
        /// elapsed days. A 27.5-day gap against a 30-day limit gives daysElapsed 27 but
        /// STATUS_NEAR_END, because 27.5 &gt; 27.
        /// </summary>
        public static int CheckPartsLifeTime(DateTime changedDateTime, int recommendedExchange, string exchangeUnit, out int daysElapsed)
        {
            // Subtracts the change time, as parsed, from local DateTime.Now; a change time in the
            // future gives a negative count.
            daysElapsed = (int)(System.DateTime.Now - changedDateTime).TotalDays;

            int result = STATUS_UNKNOWN;
            int limitDays = 0;
            switch (exchangeUnit)
            {
                case "day":
                    limitDays = recommendedExchange;
                    break;
                // Months count as 30 days each, so 2 months gives 60.
                case "month":
                    limitDays = recommendedExchange * 30;
                    break;
                // Any other unit, including null, lands here and leads to STATUS_UNKNOWN.
                default:
                    limitDays = -1;
                    break;
            }

            // A non-positive limit, or a unit other than day or month, gives STATUS_UNKNOWN.
            // daysElapsed is still set, so the Count field is always filled.
            if (limitDays <= 0)
            {
                return result;
            }

            // DateTime.Now is read again for each comparison, so these values can differ slightly
            // from the one used for daysElapsed.
            if ((System.DateTime.Now - changedDateTime).TotalDays > limitDays)
            {
                result = STATUS_END;
            }
            else if ((System.DateTime.Now - changedDateTime).TotalDays > GetNearEndDays(limitDays))
            {
                result = STATUS_NEAR_END;
            }
            else
            {
                result = STATUS_NORMAL;
            }
            return result;
        }

        /// <summary>
        /// Gives the near-end threshold: a 30-day limit warns 3 days early (27), and any other
        /// limit warns 14 days early. For example, 60 gives 46, while 10 gives -4, which turns any
        /// non-negative elapsed time into NEAR_END.
        /// </summary>
        public static int GetNearEndDays(int recommandedExchangeDays)
        {
            int daysBefore = 14;
            if (recommandedExchangeDays == 30)
            {
                daysBefore = 3;
            }
            else
            {
                daysBefore = 14;
            }
            return (recommandedExchangeDays - daysBefore);
        }
    }
}
