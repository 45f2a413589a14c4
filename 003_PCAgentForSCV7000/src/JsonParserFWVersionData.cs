/*
 * Turns firmware update records into a MaintenanceInfo message holding a FWVersionHistory array.
 * GetFwVersionHistory first scans the firmware_update_info rows in their stored order. For each of
 * four component names it keeps at most the configured EachFirmwareHistoryMax entries. MakeJson
 * then writes each kept entry as a component/version string with its update time converted. Rows
 * for other components are ignored, and any missing column or unconvertible time rejects the whole
 * batch.
 */
using static PCAgentForSCV7000.Common;
using Configuration;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PCAgentForSCV7000
{
    /// <summary> SCに保存しているFW履歴の情報 </summary>
    class FirmwareHistory
    {
        /// <summary>
        /// These are raw strings as read from one database row; Datetime stays unconverted until
        /// MakeJson passes it through ConvertISO8601LocaolToGlobal.
        /// </summary>
        public string FirmwareName;
        public string Version;
        public string Datetime;

        public FirmwareHistory(string fwName, string ver, string datetime) {
            FirmwareName = fwName;
            Version = ver;
            Datetime = datetime;
        }
    }

    class JsonParserFWVersionData : JsonDataParser
    {
        /// <summary> DB：メインFWバージョン </summary>
        private const string DB_FW_MAIN = "MB Program Version";
        /// <summary> DB：ソフトウェアバージョン </summary>
        private const string DB_FW_SOFT = "Software Version";
        /// <summary> DB：Config情報ファイルのバージョン </summary>
        private const string DB_FW_CONFIG = "Firmware Configure Info";
        /// <summary> DB：Param情報ファイルのバージョン </summary>
        private const string DB_FW_PARAM = "Firmware Parameter Info";

        #region DBのカラム名
        /// <summary> 更新履歴項目名カラム名 </summary>
        private static readonly string DB_FW_COMPONENT = "COMPONENT_NAME";
        /// <summary> ファーム更新日時カラム名 </summary>
        private static readonly string DB_FW_UPDATE = "FIRMWARE_UPDATE_DATETIME";
        /// <summary> バージョンカラム名 </summary>
        private static readonly string DB_FW_VERSION = "UPDATED_VERSION";
        #endregion DBのカラム名

        #region Jsonキー
        /// <summary> メンテナンス情報オブジェクト </summary>
        private static readonly string JSON_OBJECT_MAINTENANCE = "MaintenanceInfo";
        /// <summary> ファーム更新履歴 </summary>
        private static readonly string JSON_OBJECT_FW = "FWVersionHistory";
        /// <summary> バージョン </summary>
        private static readonly string JSON_KEY_VERSION = "Version";
        /// <summary> 日時情報 </summary>
        private static readonly string JSON_KEY_DATETIME = "DateTime";
        #endregion Jsonキー

        public JsonParserFWVersionData(DataType type) : base(type) { }


        /// <summary>
        /// The table data is not examined; only extraParam is passed to CommonCheckUpdate, which
        /// decides whether to send.
        /// </summary>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam) {
            return base.CommonCheckUpdate(extraParam);
        }

        /// <summary>
        /// contents is allocated before any check. Every early return therefore leaves a
        /// one-element array whose entry is null, including ERROR_PARAM and the SUCCESS returned
        /// for an empty table.
        /// </summary>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents) {
            /************
             *{
               	"MaintenanceInfo": {
              	 	"FWVersionHistory": [{
            		    "Version": "1.00",
            		    "DateTime": "20110906T120000Z"
            		  }]
            	}
             }
             */

            contents = new JObject[1];

            // DBに格納されたデータを格納する
            if( data == null) {
                return ERROR_PARAM;
            }

            // A missing firmware_update_info key is a parameter error, whereas an empty row array
            // counts as success with nothing to send.
            if(!data.ContainsKey(GatewayTable.firmware_update_info)) {
                return ERROR_PARAM;
            }

            try {
                object[] targetData = data[GatewayTable.firmware_update_info];
                if(targetData.Length == 0) {
                    return SUCCESS;
                }

                List<FirmwareHistory> fwVersionHistory = null;
                // On false no partial list is used, and the whole message is abandoned with
                // ERROR_DB_INVALID_DATA.
                if(!GetFwVersionHistory(targetData, out fwVersionHistory)) {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DB is broken");
                    return ERROR_DB_INVALID_DATA;
                }

                // 送信するデータを構築
                JArray fwList = new JArray();
                foreach(FirmwareHistory fw in fwVersionHistory) {
                    JObject fwInfo = new JObject();
                    // Component name and version are joined with a slash: component "Software
                    // Version" with version "1.00" becomes "Software Version/1.00".
                    fwInfo.Add(JSON_KEY_VERSION, new JValue(fw.FirmwareName + "/" + fw.Version));
                    try {
                        // A time that cannot be converted aborts the entire message, not just this
                        // entry.
                        string dateTime = Common.Convert.ConvertISO8601LocaolToGlobal(fw.Datetime);
                        fwInfo.Add(JSON_KEY_DATETIME, new JValue(dateTime));
                    }
                    catch(Exception) {
                        LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "FirmwareUpdateDateTime is broken");
                        return ERROR_DB_INVALID_DATA;
                    }
                    // A copy of fwInfo goes into the array, which keeps the order of the collected
                    // history list.
                    fwList.Add(new JObject(fwInfo));
                }
                JObject content = new JObject();
                content.Add(JSON_OBJECT_FW, fwList);

                contents[0] = new JObject();
                contents[0].Add(JSON_OBJECT_MAINTENANCE, content);
            }
            catch(Exception e) {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.Fatal);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }

        /// <summary>
        /// FW履歴を取ってくる（DBからこ1個（ヨコ1個）取ってくる）
        /// </summary>
        /// <param name="fwVersion">Gatewayから取ってきた保存してあるFW履歴</param>
        /// <param name="fwVerList">取得したFW履歴</param>
        /// <returns>取得成功 or 失敗</returns>
        private bool GetFwVersionHistory(object[] fwVersion, out List<FirmwareHistory> fwVerList) {
            // Set first so that every false return leaves the out list null.
            fwVerList = null;

            // FW更新履歴の値配列格納最大数
            int kMaxHistory = -1;
            using(var conf = ConfigManager.GetInstance()) {
                // A max of 0 or less keeps no rows, since a count starting at 0 is never below it.
                kMaxHistory = conf.AppConfig.JsonDataHistory.EachFirmwareHistoryMax;
            }
            // FW履歴取得数カウントディクショナリ
            Dictionary<string, int> dicCount = new Dictionary<string, int> {{ DB_FW_MAIN, 0 }, { DB_FW_SOFT, 0 }, { DB_FW_CONFIG, 0 }, { DB_FW_PARAM, 0 } };

            // 格納用バッファ
            string buffDatetime = null;
            // 取り出し用バッファ
            List<FirmwareHistory> versionInfo = new List<FirmwareHistory>();

            // foreach casts each element to DBDataFormatFWUpdateInfo; a different type throws,
            // which MakeJson's outer catch turns into ERROR_FATAL. Rows are taken in array order,
            // so with a max of 2 and three main-program rows, the first two are kept and the third
            // is skipped. Scanning stops early once all four counters reach the max.
            foreach(DBDataFormatFWUpdateInfo verInfo in fwVersion) {
                string componentName = null;
                // All three columns are read before the component is checked, so a row missing any
                // of them fails the whole scan, even for a component that would have been ignored.
                if(!verInfo.FindValue(DB_FW_COMPONENT, ref componentName)) {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get componentName -> " + DB_FW_COMPONENT, LogLevel.Fatal);
                    return false;
                }
                if(!verInfo.FindValue(DB_FW_UPDATE, ref buffDatetime)) {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get firmwareUpdateDatetime -> " + DB_FW_UPDATE, LogLevel.Fatal);
                    return false;
                }
                string updatedVersion = null;
                if(!verInfo.FindValue(DB_FW_VERSION, ref updatedVersion)) {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get updatedVersion -> " + DB_FW_VERSION, LogLevel.Fatal);
                    return false;
                }

                // FW更新情報取得済み数が 取れる数 を越えていたら 取得しない
                if(dicCount.ContainsKey(componentName)) {
                    // その項目が取得数に収まっていたら
                    if(dicCount[componentName] < kMaxHistory) {
                        // 情報を格納して返すリストに格納
                        versionInfo.Add(new FirmwareHistory(componentName, updatedVersion, buffDatetime));
                        // 取得数カウントをプラス
                        dicCount[componentName]++;
                        // 全項目取得数に収まっているか？
                        if(dicCount[DB_FW_MAIN] >= kMaxHistory && dicCount[DB_FW_SOFT] >= kMaxHistory && dicCount[DB_FW_CONFIG] >= kMaxHistory && dicCount[DB_FW_PARAM] >= kMaxHistory) {
                            // 収まっていたら取得終了
                            break;
                        }
                    }
                    // 取得数に収まっていなかったら
                    else {
                        // 次のバージョン情報へ
                        continue;
                    }
                }
                // 取得しようしてない項目は無視て次へ
                else {
                    continue;
                }
            }
            // Only reached after every row was read or the early stop; the list may be empty if no
            // row named a tracked component.
            fwVerList = versionInfo;
            return true;
        }
    }
}
