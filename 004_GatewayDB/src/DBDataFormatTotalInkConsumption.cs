/*
 * Describes the TOTAL_INK_CONSUMPTION table: serial number and ink ID as strings, three Int64 dot
 * counts, a double usage value and UPDATED. The constructor registers these seven columns in
 * TableColumnDef order, and the static helpers pass the same array and NAME_TABLE to the base null
 * check and insert builder. The TOTAL_FLUSHING_CONSUMPTION format derives from this class and
 * inherits this constructor, so it registers this same seven-column layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatTotalInkConsumption : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "TOTAL_INK_CONSUMPTION";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("INK_ID", typeof(string), false),
            ("S_DOT_COUNT", typeof(Int64), false),
            ("M_DOT_COUNT", typeof(Int64), false),
            ("L_DOT_COUNT", typeof(Int64), false),
            ("INK_USAGE", typeof(double), false),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatTotalInkConsumption():base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // The static TableColumnDef read here is always this class's own, even when the
            // instance being built is a derived format.
            for(int i = 0; i < TableColumnDef.Length; i++)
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
            return CheckNullAcceptable(TableColumnDef , cmpValue);
        }
        
        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // Uses the same null and false tail as the JOB_INK_USAGE format, whose definition has
            // an extra JOB_INDEX column.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
