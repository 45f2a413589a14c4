/*
 * Describes the SPARE_PARTS_INFO table of eleven columns for DBDataFormat; most are strings, and
 * RECOMMENDED_EXCHANGE is a double. The constructor registers them in TableColumnDef order. The
 * static helpers reuse that array and NAME_TABLE for the base null check and insert builder, and a
 * date check covers one timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatSparePartsInfo : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "SPARE_PARTS_INFO";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SPARE_PARTS_ID", typeof(string), false),
            ("CHANGED_DATETIME", typeof(string), false),
            ("SERIAL_NUMBER", typeof(string), false),
            ("RELATE_COMPONENT_PARTS", typeof(string), false),
            ("DEDICATED_ID", typeof(string), true),
            ("RECOMMENDED_EXCHANGE", typeof(double), true),
            ("EXCHANGE_VALUE_UNIT", typeof(string), true),
            ("REASON", typeof(string), true),
            ("COUNTER_VALUE", typeof(string), true),
            ("COUNTER_UNIT", typeof(string), true),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatSparePartsInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            // The third tuple item is false for the first four columns and UPDATED and true for
            // the six in between; it is copied into each DBData unchanged.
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
            // Only the caller-supplied timestamp is checked, as a one-element array with the flag
            // false; nothing here ties it to CHANGED_DATETIME.
            return CheckDateTimeDefinition(new string[] { datetime }, false);
        }

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string MakeInsertQuery(string[] values)
        {
            // No length or order check happens here before the eleven-column definition and values
            // reach the base builder with null and false.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
