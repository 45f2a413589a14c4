/*
 * Builds the hourly periodic JSON from two single-record tables. The first usage_info row supplies
 * total_cr_passes for a one-element CFDI.STAT array. The first temperature_history row supplies
 * head_temperature for StatusInfo.HeadTemperature. MakeJson handles the two sections in separate
 * try blocks, in that order, and both write to the same contents array. A missing column only
 * marks the result ERROR_DB_INVALID_DATA and lets the other section go ahead, while a missing
 * table or an exception ends the call at once. CheckUpdate returns the shared base check
 * unchanged.
 */
using System;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using static PCAgentForSCV7000.Common;
using System.Reflection;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// 1時間ごとの定期情報(HourPeriodicData)Jsonパーサークラス
    /// </summary>
    class JsonParserHourPeriodicData: JsonDataParser
    {
        //JSONキー定義
        private static readonly string JSON_OBJECT_CFDI = "CFDI";                      //CFDIオブジェクトキー
        private static readonly string JSON_OBJECT_ARRAY_STAT = "STAT";                //配列STATオブジェクトキー
        private static readonly string JSON_KEY_DIDX = "DIDX";                 //DIDXオブジェクトキー
        private static readonly string JSON_KEY_TYPE = "TYPE";  //TYPEオブジェクトキー
        private static readonly string JSON_KEY_CT = "CT";     //CTオブジェクトキー

        /// <summary>
        /// StatusInfo object key and its HeadTemperature member, filled only from the
        /// head_temperature column in the second half of MakeJson.
        /// </summary>
        private static readonly string JSON_OBJECT_STATUS = "StatusInfo";        
        private static readonly string JSON_KEY_HEAD_TEMP = "HeadTemperature";    

        // DBデータフォーマット(カラム)名
        private static readonly string COLUMN_NAME_CRPASS = "total_cr_passes";
        private static readonly string COLUMN_NAME_CRDISTANCE = "total_cr_distance";
        private static readonly string COLUMN_NAME_GANTRY_DISTANCE = "total_gantry_distance";
        private static readonly string COLUMN_NAME_HEAD_TEMP = "head_temperature";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">データタイプ(enum DataType定義参照)</param>
        public JsonParserHourPeriodicData(DataType type) : base(type) { }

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
            //戻り値：処理結果
            int ret = SUCCESS;

            //出力パラメータ：Jsonデータ
            contents = null;

            //作成データ
            JObject jsonObjCfdi = new JObject();
            // Both containers start empty. A section that fails to read its column leaves its
            // container empty, and the count checks below then keep that key out of the output.
            JObject statusInfo = new JObject();

            JArray contentsData = new JArray();
            JObject hourlyUnit = new JObject();

            // contents is already null here, so a null data dictionary returns ERROR_PARAM with no
            // JSON.
            if (data == null)
            {
                return ERROR_PARAM;
            }

            try
            {
                // 作成に必要な情報が取得できているか確認する
                DBDataFormatUsageInfo dbDataFormatHourlyData = null;

                // 定期データ
                if (!data.ContainsKey(GatewayTable.usage_info))
                {
                    // Returns before anything is built, so contents stays null and the temperature
                    // section is never reached.
                    return ERROR_NO_TARGET_OBJECT;
                }
                if (data[GatewayTable.usage_info].Length == 0)
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                // 1時間ごとの定期情報はレコード数が1のため、先頭を取得
                dbDataFormatHourlyData = (DBDataFormatUsageInfo)data[GatewayTable.usage_info][0];

                // FindValue fills crPass by reference. The -1 start value is never written out,
                // because a failed lookup takes the error branch.
                int crPass = -1;
                if (!dbDataFormatHourlyData.FindValue<int>(COLUMN_NAME_CRPASS, ref crPass))
                {
                    //規定カラムが取得できない
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_CRPASS, LogLevel.ERROR);
                    // This only records the error; the method keeps going so the head temperature
                    // can still be reported. The code becomes the return value unless a later step
                    // returns earlier.
                    ret = ERROR_DB_INVALID_DATA;
                }
                else
                {
                    hourlyUnit = new JObject();
                    hourlyUnit.Add(JSON_KEY_DIDX, new JValue(2L));                             //指定値：2
                    hourlyUnit.Add(JSON_KEY_TYPE, new JValue(722L));     //指定値：722
                    // The int is widened to Int64 for the JSON number; with total_cr_passes 1500
                    // the element is {"DIDX":2,"TYPE":722,"CT":1500}.
                    hourlyUnit.Add(JSON_KEY_CT, new JValue((Int64)crPass));                               //DB項目:CTにはtotal_cr_passを変換して設定する
                    // データ追加
                    contentsData.Add(hourlyUnit);
                }

                if (contentsData.Count > 0)
                {
                    jsonObjCfdi.Add(JSON_OBJECT_ARRAY_STAT, contentsData);
                }

                // STAT is the only thing added to jsonObjCfdi, so contents is created here only
                // when the pass count was read. Otherwise it stays null and the second section
                // decides.
                if (jsonObjCfdi.Count > 0)
                {
                    //Jsonデータ取得結果設定
                    // 配列作成
                    contents = new JObject[1];
                    // JSONオブジェクト作成
                    contents[0] = new JObject();
                    // JSONデータ配列にCFDIオブジェクト設定
                    contents[0].Add(JSON_OBJECT_CFDI, jsonObjCfdi);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return ERROR_FATAL;
            }

            try
            {
                // 作成に必要な情報が取得できているか確認する
                DBDataFormatTemperatureHistory dbDataFormatTemperatureHistory = null;

                // 温度
                if (!data.ContainsKey(GatewayTable.temperature_history))
                {
                    // contents may already hold the CFDI object at this point, but the call still
                    // reports ERROR_NO_TARGET_OBJECT.
                    return ERROR_NO_TARGET_OBJECT;
                }
                if (data[GatewayTable.temperature_history].Length == 0)
                {
                    return ERROR_NO_TARGET_OBJECT;
                }
                // 温度はレコード数が1のため、先頭を取得
                dbDataFormatTemperatureHistory = (DBDataFormatTemperatureHistory)data[GatewayTable.temperature_history][0];
                int headTemperature = -1;
                if (!dbDataFormatTemperatureHistory.FindValue<int>(COLUMN_NAME_HEAD_TEMP, ref headTemperature))
                {
                    // 規定カラムが取得できない
                    LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get -> " + COLUMN_NAME_HEAD_TEMP, LogLevel.ERROR);
                    ret = ERROR_DB_INVALID_DATA;
                }
                else
                {
                    statusInfo.Add(JSON_KEY_HEAD_TEMP, new JValue((Int64)headTemperature));
                }
                // Reuses the object made for CFDI when there is one, so both sections share
                // contents[0]. With both columns read the result holds CFDI and StatusInfo; with
                // only the temperature read it holds StatusInfo alone.
                if (statusInfo.Count > 0)
                {
                    // 配列作成
                    if(contents == null)
                    {
                        contents = new JObject[1];
                        // JSONオブジェクト作成
                        contents[0] = new JObject();
                    }
                    // JSONデータ配列にstatusInfoオブジェクト設定
                    contents[0].Add(JSON_OBJECT_STATUS, statusInfo);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return ERROR_FATAL;
            }

            // SUCCESS only when both columns were read. ERROR_DB_INVALID_DATA when either was
            // missing, even though the other section may still be in contents.
            return ret;
        }
    }
}
