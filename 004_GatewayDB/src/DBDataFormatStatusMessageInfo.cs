/*
 * Describes the STATUS_MESSAGE_INFO table (a status code, details, actions and UPDATED, all
 * strings) for DBDataFormat. The constructor registers them in TableColumnDef order. The static
 * helpers pass that array and NAME_TABLE to the base null check and insert builder; there is no
 * date check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatStatusMessageInfo : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "STATUS_MESSAGE_INFO";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("STATUS_CODE", typeof(string), false),
            ("STATUS_DETAILS", typeof(string), true),
            ("ACTIONS", typeof(string), true),
            ("UPDATED", typeof(string), false)

        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatStatusMessageInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // The flag in each tuple is true only for STATUS_DETAILS and ACTIONS and is copied
            // into the DBData unchanged.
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
            // The two flagged columns are part of the definition array handed over with cmpValue.
            return CheckNullAcceptable(TableColumnDef, cmpValue);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // Values go on unchanged, with null and false.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
