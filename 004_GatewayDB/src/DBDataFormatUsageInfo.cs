/*
 * Describes the USAGE_INFO table of twenty-two columns for DBDataFormat and checks its time values
 * held as text. The constructor registers the columns in TableColumnDef order, and the static
 * helpers reuse that array and NAME_TABLE for the base null check and insert builder.
 * CheckValueDefinition combines a base check of four date-time strings with its own parse of the
 * total print time, which is kept as a colon-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatUsageInfo : DBDataFormat
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public static readonly string NAME_TABLE = "USAGE_INFO";

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("OS_NAME_CONTROLLER_PC", typeof(string), true),
            ("HDD_FREE_CAPACITY", typeof(Int32), true),
            ("FIRST_BOOT_DATETIME", typeof(string), true),
            ("BOOT_DATATIME", typeof(string), true),
            ("SELECTED_LANGUAGE", typeof(string), true),
            ("LAST_PRINTED_DATETIME", typeof(string), true),
            ("FIRST_PRINTED_DATETIME", typeof(string), true),
            ("TOTAL_ENERGIZED_TIME", typeof(Int32), true),
            ("TOTAL_TP_IMAGE_PRINTING", typeof(double), true),
            ("TOTAL_PRINT_TIME", typeof(string), true),
            ("TOTAL_PRINTED_AREA_M2", typeof(double), true),
            ("TOTAL_PRINTED_WHITE", typeof(double), true),
            ("TOTAL_PRINTED_VARNISH", typeof(double), true),
            ("TOTAL_PRINTED_LAST_30DAYS", typeof(double), true),
            ("TOTAL_PRINTED_LAST_60DAYS", typeof(double), true),
            ("BOOT_COUNT", typeof(Int32), true),
            ("TOTAL_CR_PASSES", typeof(Int32), true),
            ("TOTAL_CR_DISTANCE", typeof(Int32), true),
            ("TOTAL_GANTRY_DISTANCE", typeof(Int32), true),
            ("MEDIA_INFO_UPDATE_COUNT", typeof(Int32), true),
            ("UPDATED", typeof(string), false)
        };


        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatUsageInfo() : base(NAME_TABLE)
        {
            /* テーブルカラム情報の定義 */
            List<DBData> valuesDef = new List<DBData>();
            for (int i = 0; i < TableColumnDef.Length; i++)
            {
                // The flag copied into each DBData is false only for SERIAL_NUMBER and UPDATED;
                // the other twenty columns carry true.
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
        /// <param name="firstBootDateTime">初回起動日時</param>
        /// <param name="bootDateTime">起動日時</param>
        /// <param name="lastPrintedDateTime">前回印刷日時</param>
        /// <param name="firstPrintedDateTime">初回印刷日時</param>
        /// <param name="totalPrintDateTime">総印刷時間</param>
        /// <returns></returns>
        public static bool CheckValueDefinition(string firstBootDateTime, string bootDateTime, string lastPrintedDateTime,
                                                string firstPrintedDateTime, string totalPrintDateTime)
        {
            // The four date-time strings go to the base check in one array with the flag true,
            // unlike the single-timestamp formats, which pass false; totalPrintDateTime is not
            // part of this call.
            bool resultDatetime = CheckDateTimeDefinition(new string[] { firstBootDateTime, bootDateTime,
                                                                         lastPrintedDateTime, firstPrintedDateTime }
                , true);

            // Both results are computed before they are combined, so the time parse runs even when
            // the date check has already failed.
            bool resultPrintDatetime = true;
            // A null totalPrintDateTime throws at Split and one with no colon throws at times[1];
            // either way the catch sets the result to false.
            try
            {
                /* 時間表記の解析 */
                string[] times = totalPrintDateTime.Split(":".ToCharArray());
                int buf = -1;
                // Only the first two parts must parse as Int32; extra parts are ignored and the
                // parsed numbers are discarded. Example: "12:30" and "12:30:45" pass, "12" fails
                // on the missing part, and "ab:30" fails here.
                resultPrintDatetime &= Int32.TryParse(times[0], out buf);
                resultPrintDatetime &= Int32.TryParse(times[1], out buf);
            }
            catch (Exception)
            {
                resultPrintDatetime = false;
            }

            // Both checks must hold; a failure in either makes the whole result false.
            return resultDatetime && resultPrintDatetime;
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
