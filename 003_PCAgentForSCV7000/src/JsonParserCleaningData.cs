/*
 * Turns head-cleaning records into MaintenanceInfo messages, one JSON object per record, each
 * holding a CleaningStart and a CleaningEnd entry. MakeJson walks the head_cleaning_info rows from
 * last to first and reads each DATETIME. On success it records the current local time as
 * LastCleaningSend in the application configuration.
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
    class JsonParserCleaningData : JsonDataParser
    {
        public JsonParserCleaningData(DataType type) : base(type) { }


        #region Jsonキー
        /// <summary> メンテナンス情報 </summary>
        private static readonly string JSON_OBJECT_MAINTENANCE = "MaintenanceInfo";
        /// <summary> クリーニング開始情報 </summary>
        private static readonly string JSON_OBJECT_CLEANING_START = "CleaningStart";
        /// <summary> クリーニング終了情報 </summary>
        private static readonly string JSON_OBJECT_CLEANING_END = "CleaningEnd";
        /// <summary> 日時情報 </summary>
        private static readonly string JSON_KEY_DATETIME = "DateTime";
        /// <summary> トリガ </summary>
        private static readonly string JSON_KEY_TRIGGER = "Trigger";
        #endregion Jsonキー
        #region データベースカラム名
        /// <summary> DBの日付情報のカラム名 </summary>
        private static readonly string COLUMN_NAME_DATETIME = "DATETIME";
        #endregion データベースカラム名

        /// <summary>
        /// Every start and end entry is sent with trigger 0; no other trigger value is produced
        /// here.
        /// </summary>
        private static readonly int TRIGGER = 0;

        /// <summary>
        /// Returns ERROR_PARAM for a null dictionary and ERROR_NO_TARGET_OBJECT when
        /// head_cleaning_info is missing. It returns ERROR_DB_INVALID_DATA if any row lacks
        /// DATETIME and ERROR_FATAL on an exception. In all of these cases contents stays null and
        /// no part of the batch is sent.
        /// </summary>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents) {
            /*****
              * [メンテナンス情報]
             * {
                    "MaintenanceInfo": {
                        "CleaningStart": {
                            "DateTime": "20110906",
                            "Trigger": 0
                        },
                        "CleaningEnd": {
                            "DateTime": "20110906",
                            "Trigger": 0
                        }
                    }
                }
            */


            contents = null;

            // 送信するメンテ情報一覧
            List<JObject> cleaningList = new List<JObject>();

            if( data == null) {
                return ERROR_PARAM;
            }

            // DBから情報取得
            try {
                DBDataFormat[] dataArray = null;

                if(!data.ContainsKey(GatewayTable.head_cleaning_info)) {
                    return ERROR_NO_TARGET_OBJECT;
                }
                // The stored object[] is cast to DBDataFormat[]. This works only when the array
                // was created as DBDataFormat[] or a derived array type; otherwise the cast throws
                // and the method returns ERROR_FATAL.
                dataArray = (DBDataFormat[])data[GatewayTable.head_cleaning_info];

                // Iterating backwards makes the output order the reverse of the stored order. An
                // empty array yields an empty contents array and SUCCESS.
                for(int lp = dataArray.Length - 1; lp >= 0; lp--) {
                    string datetime = null;
                    if(!dataArray[lp].FindValue(COLUMN_NAME_DATETIME, ref datetime)) {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get value -> " + COLUMN_NAME_DATETIME, LogLevel.Fatal);
                        return ERROR_DB_INVALID_DATA;
                    }

                    DateTime startDateTime = Common.Convert.ConvertISO8601ToDateTime(datetime);
                    // Only one time is stored per record, so the end is set one second after the
                    // start: a start of 12:00:00 gives an end of 12:00:01.
                    DateTime endDateTime = startDateTime + new TimeSpan(0, 0, 0, 1);

                    string Startdatetime = Common.Convert.ConvertDatetimeToUTCString(startDateTime);
                    string Enddatetime = Common.Convert.ConvertDatetimeToUTCString(endDateTime);

                    /////// Makejson
                    JObject cleaningStart = new JObject();
                    cleaningStart.Add(JSON_KEY_DATETIME,new JValue(Startdatetime));
                    cleaningStart.Add(JSON_KEY_TRIGGER, new JValue(TRIGGER));

                    JObject cleaningEnd = new JObject();
                    cleaningEnd.Add(JSON_KEY_DATETIME, new JValue(Enddatetime));
                    cleaningEnd.Add(JSON_KEY_TRIGGER, new JValue(TRIGGER));

                    JObject json = new JObject();
                    json.Add(JSON_OBJECT_CLEANING_START, cleaningStart);
                    json.Add(JSON_OBJECT_CLEANING_END, cleaningEnd);

                    JObject jj = new JObject();
                    jj.Add(JSON_OBJECT_MAINTENANCE, json);

                    cleaningList.Add(jj);
                }
            }
            catch(Exception e) {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.Fatal);
                return ERROR_FATAL;
            }
            // Reached only when every row converted; the send time is recorded even when there
            // were no rows at all.
            using(var conf = Configuration.ConfigManager.GetInstance()) {
                conf.AppConfig.JsonDataHistory.LastCleaningSend = System.DateTime.Now;
            }
            // 送信するデータを構築
            contents = cleaningList.ToArray();
            return SUCCESS;
        }
    }
}
