/*
 * Describes the FIRMWARE_UPDATE_INFO table as five string columns and provides thin static helpers
 * over DBDataFormat. The constructor turns TableColumnDef, in array order, into DBData entries and
 * registers them with SetColumnDefine. The static helpers pass that same TableColumnDef and
 * NAME_TABLE to the base checks and query builder, so editing the array changes the instance
 * layout and every helper at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatFWUpdateInfo : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "FIRMWARE_UPDATE_INFO";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("COMPONENT_NAME", typeof(string), false),
            ("FIRMWARE_UPDATE_DATETIME", typeof(string), false),
            ("UPDATED_VERSION", typeof(string), false),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatFWUpdateInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // Builds one DBData per tuple in the array's order; each starts with a null value and
            // takes its name, type and flag from the tuple.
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
            // The single timestamp is wrapped in a one-element array and checked with the flag
            // false, the same call the other single-timestamp formats make.
            return CheckDateTimeDefinition(new string[] { datetime }, false);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
