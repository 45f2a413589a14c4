/*
 * Describes the MEDIA_SETTING_INFO table, four string columns, for DBDataFormat. The constructor
 * registers them in TableColumnDef order, and the static helpers pass that array and NAME_TABLE to
 * the base null check and insert builder.
 */
using System;
using System.Collections.Generic;

namespace Gateway.DB
{
    public class DBDataFormatSettingInfo : DBDataFormat
    {
        // 表示関連設定情報
        public static readonly string NAME_TABLE = "MEDIA_SETTING_INFO";
        /// <summary>
        /// Holds a column name, CLR type and flag for each column, with the flag false for all
        /// four; the constructor and both helpers read this array, so it is the single place to
        /// change the layout.
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
         {
            ("SERIAL_NUMBER", typeof(string), false),
            ("MEDIA_ID", typeof(string), false),
             ("MEDIA_SETTING", typeof(string), false),
             ("UPDATED", typeof(string), false),
        };

        public DBDataFormatSettingInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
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
            // Values are forwarded unchanged, with null and false for the last two arguments.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
