/*
 * Describes the STATUS_CONVERT table for DBDataFormat. It has seventeen columns, mostly int codes
 * and states, with IMGW_ERROR_CODE, ALERT_LOCATION, ALERT_DESCRIPTION, ALERT_TIME and UPDATED as
 * strings. The constructor registers them in TableColumnDef order, and the static helpers hand the
 * same array and NAME_TABLE to the base null check and insert builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatStatusConvert : DBDataFormat
    {
        /* カラムの名称について */
        public static readonly string NAME_TABLE = "STATUS_CONVERT";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("IMGW_ERROR_CODE", typeof(string), false),
            ("D4_STATUS_CODE", typeof(int), false),
            ("D4_ERROR_CODE", typeof(int), true),
            ("D4_WARNING_CODE", typeof(int), true),
            ("DEVICE_STATUS", typeof(int), false),
            ("PRINTER_STATUS", typeof(int), false),
            ("PRINTER_ERROR_STATE", typeof(int), false),
            ("ALERT_SEVERITY", typeof(int), true),
            ("ALERT_TRAINING", typeof(int), true),
            ("ALERT_GROUP", typeof(int), true),
            ("ALERT_GROUP_INDEX", typeof(int), true),
            ("ALERT_LOCATION", typeof(string), true),
            ("ALERT_CODE", typeof(int), true),
            ("ALERT_DESCRIPTION", typeof(string), true),
            ("ALERT_TIME", typeof(string), true),
            ("IS_OFFLINE", typeof(int), false),
            ("UPDATED", typeof(string), false)
        };

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatStatusConvert() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // The third tuple item is true for ten columns (the two D4 error and warning codes and
            // the eight ALERT_ columns) and false for the other seven; it reaches each DBData
            // unchanged.
            for (int i = 0; i < TableColumnDef.Length; i++)
            {
                valuesDef.Add(
                    new DBData(TableColumnDef[i].Item1, null, TableColumnDef[i].Item2, TableColumnDef[i].Item3)
                    );
            }
            SetColumnDefine(valuesDef.ToArray());
        }

        /// <summary>
        /// Nullが含まれている項目の一覧から、NULLを許容する項目を取得する
        /// </summary>
        /// <param name="cmpValue">取得した値</param>
        /// <returns>True：Nullは許容 False：Nullは非許容</returns>
        public static bool CheckNullAcceptable(string[] cmpValue)
        {
            // The full seventeen-entry definition, flags included, is passed along with cmpValue.
            return CheckNullAcceptable(TableColumnDef, cmpValue);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // Uses the same null and false tail as most formats; values is not checked here.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
