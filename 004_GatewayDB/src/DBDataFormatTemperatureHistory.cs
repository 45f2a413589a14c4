/*
 * Describes the TEMPERATURE_HISTORY table for DBDataFormat: UPDATED, serial number and an Int32
 * head temperature. The constructor registers them in TableColumnDef order, and the static helpers
 * reuse the array and NAME_TABLE for the base null check and insert builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatTemperatureHistory : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "TEMPERATURE_HISTORY";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("UPDATED", typeof(string), false),
            ("SERIAL_NUMBER", typeof(string), false),
            ("HEAD_TEMPERATURE", typeof(Int32), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatTemperatureHistory() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // Unlike the sibling formats, UPDATED is the first tuple here, so it is also the first
            // registered column.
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
            return CheckNullAcceptable(TableColumnDef, cmpValue);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // The same three-column array, with UPDATED first, goes to the builder with values;
            // null and false fill the last two arguments.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
