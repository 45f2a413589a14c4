/*
 * Describes the JOB_GROUP table of four string columns for DBDataFormat. The constructor registers
 * them in TableColumnDef order. The only static helper builds an insert query from the same array
 * and NAME_TABLE; no null or date check is offered here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatJobGroup : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "JOB_GROUP";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("JOB_GROUP_INDEX", typeof(string), false),
            ("JOB_INDEX", typeof(string), false),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatJobGroup() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            for (int i = 0; i < TableColumnDef.Length; i++)
            {
                valuesDef.Add(
                    new DBData(TableColumnDef[i].Item1, null, TableColumnDef[i].Item2, TableColumnDef[i].Item3)
                    );
            }
            // Registration runs after the loop, so the base receives the complete four-column
            // array in one call.
            SetColumnDefine(valuesDef.ToArray());
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // Same arguments as most formats: null and false after the values.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
