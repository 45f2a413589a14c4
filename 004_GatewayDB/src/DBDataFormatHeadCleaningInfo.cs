/*
 * Defines the HEAD_CLEANING_INFO table, an Int32 ID followed by three string columns, and wraps
 * DBDataFormat's helpers for it. The constructor registers one DBData per TableColumnDef entry in
 * order, and the static methods reuse that same array with NAME_TABLE. Its insert helper differs
 * from the sibling formats by naming a column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatHeadCleaningInfo : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "HEAD_CLEANING_INFO";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("ID", typeof(Int32), false),
            ("SERIAL_NUMBER", typeof(string), false),
            ("DATETIME", typeof(string), false),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatHeadCleaningInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // Column order here follows TableColumnDef, so ID is the first registered column.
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
        /// データ値が規定の書式に沿っているかを調べる
        /// </summary>
        /// <param name="datetime">日付時刻</param>
        /// <returns></returns>
        public static bool CheckValueDefinition(string datetime)
        {
            // Only the one timestamp is checked, wrapped in a one-element array with the flag
            // false.
            return CheckDateTimeDefinition( new string[] { datetime }, false);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // Unlike the sibling formats, which pass null and false, this call names the ID column
            // and passes true; values still goes through unchanged.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, "ID", true);
        }
    }
}
