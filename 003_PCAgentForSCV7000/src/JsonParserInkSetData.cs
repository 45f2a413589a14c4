/*
 * Turns per-ink consumption totals into one UsageInfo.ItemA JSON object keyed by ink position.
 * GetInkSet joins the ink_color master rows with the total_ink_consumption rows on INK_ID. It
 * keeps only inks whose color name InkInfoDefinition maps to a non-negative id and yields name to
 * (position, consumption). MakeJson then writes each pair as a Parameter property, and CheckUpdate
 * returns the shared base check unchanged.
 */
using static PCAgentForSCV7000.Common;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// インクセットデータ通知(InkSetData)Jsonパーサークラス
    /// </summary>
    class JsonParserInkSetData : JsonDataParser
    {
        // DBデータフォーマット(カラム)名
        public static readonly string DB_INK_ID = "INK_ID";
        public static readonly string DB_INK_COLOR = "INK_COLOR_NAME";
        public static readonly string DB_INK_CONSUMPTION = "ink_usage";

        //Jsonキー定義
        static private readonly string JSON_OBJECT_USAGEINFO = "UsageInfo";            //UsageInfoオブジェクトキー
        static private readonly string JSON_OBJECT_CONSUMPTION = "ItemA";              //ItemAオブジェクトキー
        static private readonly string JSON_KEY_PAREMETER = "Parameter";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">データタイプ(enum DataType定義参照)</param>
        public JsonParserInkSetData(DataType type) : base(type)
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
            // The returned array always has one slot. The slot stays null on the early error
            // returns and when no ink matched; the second case still returns SUCCESS.
            contents = new JObject[1];
            if (data == null)
            {
                return ERROR_PARAM;
            }

            // The join in GetInkSet needs both tables, so either one missing gives ERROR_PARAM.
            if ((!data.ContainsKey(GatewayTable.total_ink_consumption) || !data.ContainsKey(GatewayTable.ink_color)))
            {
                return ERROR_PARAM;
            }
            try
            {
                object[] DBDataFormatInkInformationArray = data[GatewayTable.total_ink_consumption];
                object[] DBDataFormatInkSetMaster = data[GatewayTable.ink_color];
                Dictionary<string, Tuple<int, double>> inkSetInfo = null;
                // Exceptions from the join reach the catch below as ERROR_FATAL. For example, a
                // repeated ink name, or two consumption rows with the same INK_ID, makes
                // Dictionary.Add throw.
                GetInkSet(DBDataFormatInkInformationArray, DBDataFormatInkSetMaster, out inkSetInfo);
                //Json Object
                JObject RecordConsumption = new JObject();
                int index = 1;
                foreach (var row in inkSetInfo)
                {
                    int ItemvalueInt_icinfo;

                    //インク残量取得
                    ItemvalueInt_icinfo = (int)row.Value.Item2;

                    ////1 Inkのデータ追記する
                    RecordConsumption.Add(JSON_KEY_PAREMETER + (row.Value.Item1+1), new JValue((Int64)ItemvalueInt_icinfo));
                    index++;
                }

                //最終取得結果の追記
                if (RecordConsumption.Count != 0)
                {
                    contents[0] = new JObject();

                    JObject UsageInfo = new JObject();

                    UsageInfo.Add(JSON_OBJECT_CONSUMPTION, new JObject(RecordConsumption));

                    contents[0].Add(JSON_OBJECT_USAGEINFO, UsageInfo);

                }
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }

        /// <summary>
        /// To CovertNameToID
        /// </summary>
        /// <param name="inkName">Ink Name</param>
        /// <returns>Ink ID</returns>
        int CovertInkNameToID(string inkName)
        {
            return InkInfoDefinition.GetInkId(inkName);
        }

        /// <summary>
        /// インクセット情報取得
        /// </summary>
        /// <param name="inkInformation">インク情報(total_ink_consumption)</param>
        /// <param name="inkSetMaster">インクセットマスタ(ink_color)</param>
        /// <param name="inkSetInfo">インク名ごとの(インク位置, インク使用量)</param>
        void GetInkSet(object[] inkInformation, object[] inkSetMaster, out Dictionary<string, Tuple<int, double>> inkSetInfo)
        {
            inkSetInfo = new Dictionary<string, Tuple<int, double>>();
            foreach (DBDataFormat master in inkSetMaster)
            {
                int inkId = -1;
                string inkName = null;
                // Master rows that lack INK_ID or INK_COLOR_NAME are skipped rather than failing
                // the call.
                if (!master.FindValue(DB_INK_ID, ref inkId) || !master.FindValue(DB_INK_COLOR, ref inkName))
                {
                    continue;
                }

                // Agent側で定義の無いインクは対象外
                int agentInkId = CovertInkNameToID(inkName);
                // The agent id is used only to index InkInfoDataSet for the position. The database
                // INK_ID stays the join key for the consumption rows.
                if (agentInkId < 0)
                {
                    continue;
                }

                // Every consumption row is scanned for each master row, so the work grows with the
                // product of the two row counts. Rows without ink_usage are ignored.
                foreach (DBDataFormat info in inkInformation)
                {
                    int infoInkId = -1;
                    double consumption = 0;
                    if (info.FindValue(DB_INK_ID, ref infoInkId) && infoInkId == inkId && info.FindValue(DB_INK_CONSUMPTION, ref consumption))
                    {
                        // Keyed by color name. For example, master (INK_ID 5, name X) and
                        // consumption (INK_ID 5, ink_usage 12.7) give X mapped to (the position of
                        // X's agent id, 12.7).
                        inkSetInfo.Add(inkName, Tuple.Create(InkInfoDefinition.InkInfoDataSet[agentInkId].Position, consumption));
                    }
                }
            }
        }
    }
}
