/*
 * Describes the INK_COLOR table (an int INK_ID, a color name and UPDATED) for the DBDataFormat
 * base. The constructor registers the three columns in TableColumnDef order. The two static
 * helpers hand that same array and NAME_TABLE to the base null check and insert-query builder;
 * this format has no date check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatInkColor : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "INK_COLOR";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("INK_ID", typeof(int), false),
            ("INK_COLOR_NAME", typeof(string), false),
            ("UPDATED", typeof(string), false)

        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatInkColor() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            for (int i = 0; i < TableColumnDef.Length; i++)
            {
                // Every DBData starts with a null value; only its name, type and flag come from
                // the tuple.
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
        public static bool CheckNullAcceptable( string[] cmpValue)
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
            // The values array is forwarded as is, with null and false for the last two arguments
            // like most formats in this set.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
