/*
 * Builds the ink status JSON: a StatusInfo.MarkerSupplies array with one waste-maintenance entry
 * followed by one entry per ink position. MakeJson first lets GetValidInkStatusList pick, from
 * status_info rows taken newest first, the codes in INK_STATUS_PRIORITY_MAP that share the newest
 * occurrence time. It expands the generic low-ink codes into per-ink codes and starts every
 * position as normal. Positions named by those codes drop to near-end and the maintenance slot to
 * end, and SetDefInkStatus serializes both dictionaries. After a successful build the newest
 * occurrence time is stored in the application configuration as LastInkStatusSend.
 */
using System;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using static PCAgentForSCV7000.Common;
using System.Reflection;
using Configuration;
using System.Globalization;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// インク状態通知(InkStatusData)Jsonパーサクラス
    /// </summary>
    class JsonParserInkStatusData : JsonDataParser
    {
        // DBデータフォーマット(カラム)名
        public static readonly string DB_STATUS_CODE = "STATUS_CODE";
        public static readonly string DB_OCCURRED_DATETIME = "OCCURRED_DATE_TIME";
        // JSONキー定義
        private static readonly string JSON_OBJECT_STATUS_INFO = "StatusInfo";
        private static readonly string JSON_OBJECT_CONSUMPTION = "MarkerSupplies";
        private static readonly string JSON_KEY_MAINTE_INK = "MCSCT";
        private static readonly string JSON_KEY_INDEX = "IDX";
        private static readonly string JSON_KEY_S_INDEX = "SIDX";
        private static readonly string JSON_KEY_LEV = "LEV";
        private static readonly string JSON_KEY_TYPE = "TYPE";
        private static readonly string JSON_KEY_GEN = "GEN";
        private static readonly string JSON_KEY_STATUS = "STATUS";
        // インク判定基準値
        private static readonly int LEV_UNKNOWN = -2;
        private static readonly int INK_STATUS_UNKNOWN = 0;
        private static readonly int INK_STATUS_NORMAL = 1;
        private static readonly int INK_STATUS_NEAR_END = 2;
        private static readonly int INK_STATUS_END = 3;
        private static readonly int INK_NO_COLOR = 0;
        /// <summary>
        /// TYPE is 1002 for normal ink and 1012 for varnish; VARNISH_INKID is the agent ink id of
        /// varnish, compared against the ink id of each slot.
        /// </summary>
        private static readonly int INK_TYPE_BOTTLE = 1002;
        private static readonly int INK_TYPE_VARNISH = 1012;
        private static readonly int INK_TYPE_WAIST = 8;
        private static readonly int GEN_UNKNOWN = 2;
        private static readonly string FLAG_CATRIDGE_IN = "i";
        private static readonly int VARNISH_INKID = (int)Enums.CartridgeId.V;

        /// <summary>
        /// MENTE_INK and INK send a code to the maintenance slot or to an ink position. The tank
        /// type decides which codes a generic low-ink code expands into.
        /// </summary>
        private static readonly int MENTE_INK = 1;
        private static readonly int INK = 0;
        private static readonly int INK_MAIN_TANK = 1;
        private static readonly int INK_SUB_TANK = 0;

        /// <summary>
        /// Classifies a status code by tank type and by whether it concerns maintenance ink or
        /// ordinary ink.
        /// </summary>
        private class InkInfo
        {
            public readonly int TankType;
            public readonly int InkOrMaintenance;
            public InkInfo(int tankType, int inkOrMaintenance)
            {
                TankType = tankType;
                InkOrMaintenance = inkOrMaintenance;
            }
        }
        // インク状態定義と変換テーブル
        private static readonly int SUB_TANK_LOW_STATUS = 12006;
        private static readonly int MAIN_TANK_LOW_STATUS = 12009;
        /// <summary>
        /// GetValidInkStatusList keeps only codes that are keys here, and the expansion loops add
        /// only keys from here. So the map lookups in MakeJson always find their key; 12010 is the
        /// only maintenance-ink entry.
        /// </summary>
        private static readonly Dictionary<int, InkInfo> INK_STATUS_PRIORITY_MAP = new Dictionary<int, InkInfo>()
        {
            {12010, new InkInfo(INK_MAIN_TANK, MENTE_INK)},
            {12009, new InkInfo(INK_MAIN_TANK, INK)},
            {12510, new InkInfo(INK_MAIN_TANK, INK)},
            {12511, new InkInfo(INK_MAIN_TANK, INK)},
            {12512, new InkInfo(INK_MAIN_TANK, INK)},
            {12513, new InkInfo(INK_MAIN_TANK, INK)},
            {12514, new InkInfo(INK_MAIN_TANK, INK)},
            {12515, new InkInfo(INK_MAIN_TANK, INK)},
            {12517, new InkInfo(INK_MAIN_TANK, INK)},
            {12516, new InkInfo(INK_MAIN_TANK, INK)},
            {12518, new InkInfo(INK_MAIN_TANK, INK)},
            {12519, new InkInfo(INK_MAIN_TANK, INK)},
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">データタイプ(enum DataType定義参照)</param>
        public JsonParserInkStatusData(DataType type) : base(type)
        {
        }
        /// <summary>
        /// 更新判定処理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="extraParam"></param>
        /// <returns></returns>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            // 共通処理の結果をそのまま返す
            return CommonCheckUpdate(extraParam);
        }
        /// <summary>
        /// Json作成処理
        /// </summary>
        /// <param name="data">DBテーブルと取得データ</param>
        /// <param name="extraParam">作成条件</param>
        /// <param name="contents">出力結果(Json)</param>
        /// <returns>処理結果</returns>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            // The one-element array is created up front, so the early error returns hand back an
            // array whose slot is null.
            contents = new JObject[1];
            if (data == null)
            {
                return ERROR_PARAM;
            }
            if (!(data.ContainsKey(GatewayTable.status_info)))
            {
                return ERROR_PARAM;
            }
            // The row count of total_ink_consumption is taken as the number of ink positions. Zero
            // rows means there is nothing to report.
            int numOfInk = data[GatewayTable.total_ink_consumption].Length;
            if (numOfInk == 0)
            {
                return ERROR_PARAM;
            }

            DateTime lastUpdatedTime = new DateTime(0);
            Dictionary<int, DateTime> statusInkegerList = null;
            try
            {
                object[] statusData = data[GatewayTable.status_info];
                // statusInkegerList maps each kept status code to its occurrence time.
                // lastUpdatedTime is the newest time seen, or DateTime(0) when no row was usable.
                GetValidInkStatusList(statusData, out statusInkegerList, out lastUpdatedTime);

                // 汎用インク低下通知を副用インク低下、主用インク低下に変換
                if (statusInkegerList.ContainsKey(SUB_TANK_LOW_STATUS))
                {
                    foreach(var row in INK_STATUS_PRIORITY_MAP)
                    {
                        if(row.Value.TankType == INK_SUB_TANK && 
                            row.Value.InkOrMaintenance == INK)
                        {
                            try
                            {
                                statusInkegerList.Add(row.Key, statusInkegerList[SUB_TANK_LOW_STATUS]);
                            }
                            catch(Exception)
                            {
                            }
                        }
                    }
                    statusInkegerList.Remove(SUB_TANK_LOW_STATUS);
                }
                // Example: with 12009 present, the loop tries every main-tank ink code. Adding
                // 12009 throws because it is already a key, and the empty catch ignores it. 12510
                // to 12519 are added with the same time, and 12009 is then removed so only per-ink
                // codes reach the position lookup. A code already present keeps its own time.
                if (statusInkegerList.ContainsKey(MAIN_TANK_LOW_STATUS))
                {
                    foreach (var row in INK_STATUS_PRIORITY_MAP)
                    {
                        if (row.Value.TankType == INK_MAIN_TANK &&
                            row.Value.InkOrMaintenance == INK)
                        {
                            try
                            {
                                statusInkegerList.Add(row.Key, statusInkegerList[MAIN_TANK_LOW_STATUS]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    statusInkegerList.Remove(MAIN_TANK_LOW_STATUS);
                }

                // インク状態初期化
                Dictionary<int, int> maintenanceInkStatusDict = new Dictionary<int, int> { { 0, INK_STATUS_NORMAL } };
                Dictionary<int, int> mainInkStatusDict = new Dictionary<int, int>();
                for (int i = 0; i < numOfInk; i++)
                {
                    mainInkStatusDict.Add(i, INK_STATUS_NORMAL);
                }

                // 取得対象のステータスは簡略化して取得しているため、ここでステータス判定処理
                foreach (var inkStatus in statusInkegerList)
                {
                    // Any maintenance-ink code sets the slot to end. Each ink code marks only its
                    // own position as near-end, and several codes for one position still leave it
                    // near-end.
                    if (INK_STATUS_PRIORITY_MAP[inkStatus.Key].InkOrMaintenance == MENTE_INK)
                    {
                        maintenanceInkStatusDict[0] = INK_STATUS_END;
                    }
                    else if(INK_STATUS_PRIORITY_MAP[inkStatus.Key].InkOrMaintenance == INK)
                    {
                        // The status code is mapped to an agent ink id and then to that ink's
                        // position. A position at or beyond the ink count, such as position 5 with
                        // four inks, is only logged.
                        int inkId = InkInfoDefinition.InkStatusIDSet[inkStatus.Key];
                        int pos = InkInfoDefinition.InkInfoDataSet[inkId].Position;
                        if(mainInkStatusDict.Count > pos)
                        {
                            mainInkStatusDict[pos] = INK_STATUS_NEAR_END;
                        }
                        else
                        {
                            LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "InkPos: " + pos + " status is detected, but target ink is nothing in this machine.");
                        }
                    }
                }

                // Json Object
                JArray inkInfoMain = null;
                // The maintenance entry goes into the array before the ink entries.
                SetDefInkStatus(maintenanceInkStatusDict, mainInkStatusDict, out inkInfoMain);

                // Json作成
                JObject statusInfo = new JObject();
                statusInfo.Add(JSON_OBJECT_CONSUMPTION, new JArray(inkInfoMain));
                contents[0] = new JObject();
                contents[0].Add(JSON_OBJECT_STATUS_INFO, statusInfo);
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return ERROR_FATAL;
            }
            // Reached only when the JSON was built, because every error path returns earlier. A
            // run with no usable status rows stores DateTime(0).
            using (ConfigManager config = ConfigManager.GetInstance())
            {
                config.AppConfig.JsonDataHistory.LastInkStatusSend = lastUpdatedTime;
            }
            return SUCCESS;
        }

        /// <summary>
        /// 有効なインクステータスのリストを取得
        /// </summary>
        /// <param name="data">ステータス情報</param>
        /// <param name="updateDateTime">最終更新日時</param>
        /// <param name="statusData">インク状態情報</param>
        /// <returns>リスト数</returns>
        private int GetValidInkStatusList(object[] data, out Dictionary<int, DateTime> statusData, out DateTime updateDateTime)
        {
            // Rows are expected newest first. The first parsed row sets updateDateTime, rows with
            // the same time are kept, and the first older row ends the loop. For times 10:00,
            // 10:00, 09:00 the two 10:00 rows are kept and the loop stops at the third.
            updateDateTime = new DateTime(0);
            int resultNum = 0;
            Dictionary<int, DateTime> statusDict = new Dictionary<int, DateTime>();
            foreach (DBDataFormatStatusInfo row in data)
            {
                int statusCode = -1;
                string occuredAt = null;
                if (row.FindValue(DB_STATUS_CODE, ref statusCode) && row.FindValue(DB_OCCURRED_DATETIME, ref occuredAt))
                {
                    // A time string that matches none of Connector.ISO8601DateTimeFormats throws
                    // FormatException, which MakeJson's catch reports as ERROR_FATAL.
                    DateTime occuredDateTime = DateTime.ParseExact(occuredAt, Connector.ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    if (occuredDateTime < updateDateTime)
                    {
                        // 降順なのでここから取り出した時間以前のデータは不要
                        break;
                    }
                    else if (occuredDateTime > updateDateTime)
                    {
                        updateDateTime = occuredDateTime;
                    }
                    // Codes outside the map still move updateDateTime forward but are not
                    // returned.
                    if (INK_STATUS_PRIORITY_MAP.ContainsKey(statusCode))
                    {
                        // The same code twice at the newest time makes Add throw, which also ends
                        // in ERROR_FATAL.
                        statusDict.Add(statusCode, occuredDateTime);
                        resultNum++;
                    }
                }
            }
            statusData = statusDict;
            // The count is returned, but MakeJson uses only the out parameters.
            return resultNum;
        }

        /// <summary>
        /// ＳＡＣＤデータの作成
        /// </summary>
        /// <param name="maintenanceStatusDict">作成情報</param>
        /// <param name="mainInkStatusDict">作成情報</param>
        private void SetDefInkStatus( Dictionary<int, int> maintenanceStatusDict,
                                      Dictionary<int, int> mainInkStatusDict, out JArray inkInfoMain)
        {
            inkInfoMain = new JArray();
            // When called from MakeJson, maintenanceStatusDict holds only slot 0, so exactly one
            // waste entry comes before the ink entries.
            foreach (var row in maintenanceStatusDict)
            {
                JObject probJobj = new JObject();
                probJobj.Add(JSON_KEY_MAINTE_INK, new JValue((Int64)INK_NO_COLOR));            // INKID
                probJobj.Add(JSON_KEY_INDEX, new JValue((Int64)(-1)));                           // カートリッジ無し
                probJobj.Add(JSON_KEY_S_INDEX, new JValue((Int64)row.Key));                    // カートリッジスロット
                probJobj.Add(JSON_KEY_LEV, new JValue((Int64)LEV_UNKNOWN));                    // ink残量不明(-2)
                probJobj.Add(JSON_KEY_TYPE, new JValue((Int64)INK_TYPE_WAIST));                // waste(8)
                probJobj.Add(JSON_KEY_GEN, new JValue((Int64)GEN_UNKNOWN));                    // 状態不明
                probJobj.Add(JSON_KEY_STATUS, new JValue((Int64)row.Value));                   // インク状態
                inkInfoMain.Add(new JObject(probJobj));
            }

            // Each ink entry uses its position for both IDX and SIDX. Position 2 at near-end gives
            // IDX 2, SIDX 2, LEV -2, GEN 2, STATUS 2. TYPE is 1012 if the position's ink id equals
            // VARNISH_INKID and 1002 otherwise.
            foreach (var row in mainInkStatusDict)
            {
                JObject probJobj = new JObject();
                probJobj.Add(JSON_KEY_MAINTE_INK, new JValue((Int64)InkInfoDefinition.GetInkId(row.Key)));
                probJobj.Add(JSON_KEY_INDEX, new JValue((Int64)row.Key));
                probJobj.Add(JSON_KEY_S_INDEX, new JValue((Int64)row.Key));
                probJobj.Add(JSON_KEY_LEV, new JValue((Int64)LEV_UNKNOWN));
                //Varnishデータ変換する
                if( InkInfoDefinition.GetInkId(row.Key) == VARNISH_INKID) 
                {
                    probJobj.Add(JSON_KEY_TYPE, new JValue((Int64)INK_TYPE_VARNISH));
                }
                else{
                    probJobj.Add(JSON_KEY_TYPE, new JValue((Int64)INK_TYPE_BOTTLE));
                }
                probJobj.Add(JSON_KEY_GEN, new JValue((Int64)GEN_UNKNOWN));
                probJobj.Add(JSON_KEY_STATUS, new JValue((Int64)row.Value));
                inkInfoMain.Add(new JObject(probJobj));
            }
        }
    }
}
