/*
 * Builds the single message sent when the agent stops. It is a StatusInfo object stamped with the
 * current UTC time that marks AgentOFF and OffLine and sets PrinterStatus to the offline status id
 * from JsonParserStatusData. Neither the table data nor extraParam is read.
 */
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PCAgentForSCV7000
{
    class JsonParserEndAppData : JsonDataParser
    {
        public JsonParserEndAppData(DataType type) : base(type) { }


        #region Jsonキー

        /// <summary> ステータス情報オブジェクト </summary>
        private static readonly string JSON_OBJECT_STATUS = "StatusInfo";
        /// <summary> AgentOFFオブジェクト </summary>
        private static readonly string JSON_OBJECT_AGENT_OFF = "AgentOFF";
        /// <summary> 日時情報 </summary>
        private static readonly string JSON_KEY_DATETIME = "DateTime";
        /// <summary> オフライン </summary>
        private static readonly string JSON_OBJECT_OFFLINE = "OffLine";
        #endregion Jsonキー


        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents) {
            /************
             *{
             	"StatusInfo": {
             		"AgentOFF": {
             			"DateTime": "20110906T120000Z"
             		},
                    "OffLine": {
             			"DateTime": "20110906T120000Z"
             		},
                    "PrinterStatus": {
                        "Status": 16,
                        "DateTime": "20110906T120010Z"
                    }
             	}
             }
*/

            contents = new JObject[1];
            // One UtcNow reading, formatted with literal T and Z around 24-hour HHmmss, is shared
            // by all three entries, so they carry an identical timestamp.
            try {
                // 時刻情報を取得
                string datetime = DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'");
                JObject time = new JObject();				// StatusInfoの時刻情報
                time.Add(JSON_KEY_DATETIME, datetime);

                // StatusInfo
                JObject status = new JObject();				// StatusInfo
                status.Add(JSON_OBJECT_AGENT_OFF, time);	// AgentOFF
                // time already belongs to AgentOFF, so Json.NET adds a copy of it under OffLine;
                // both carry the same DateTime.
                status.Add(JSON_OBJECT_OFFLINE, time);		// AgentOffLine

                JObject statusInfo = new JObject();			// Statusデータ
                statusInfo.Add(JsonParserStatusData.JSON_KEY_STATUS, new JValue(JsonParserStatusData.OFFLINE_STATUS_ID));	// Agent OFF = Offline
                statusInfo.Add(JSON_KEY_DATETIME, datetime);

                status.Add(JsonParserStatusData.JSON_OBJECT_PRINTER_STATUS, statusInfo);

                // 送信するデータを構築
                contents[0] = new JObject();
                contents[0].Add(JSON_OBJECT_STATUS, status);
            }
            catch(Exception e) {
                // If the exception occurs before contents[0] is assigned, the caller gets a
                // one-element array whose entry is null, along with ERROR_FATAL.
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.Fatal);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }
    }
}
