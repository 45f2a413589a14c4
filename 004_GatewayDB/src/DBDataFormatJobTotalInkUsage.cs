using System;

namespace Gateway.DB
{
    /// <summary>
    /// Table format for JOB_TOTAL_INK_USAGE. It reuses the parent constructor, which builds its
    /// layout from the parent's columns; the two column lists are identical. The table name is
    /// its own.
    /// </summary>
    public class DBDataFormatJobTotalInkUsage : DBDataFormatJobInkUsage
    {

        /// <summary>
        /// カラムの名称について
        /// </summary>
        public new static readonly string NAME_TABLE = "JOB_TOTAL_INK_USAGE";

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatJobTotalInkUsage()
        {
            Table = NAME_TABLE;
        }

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public new static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("JOB_INDEX", typeof(string), false),
            ("INK_ID", typeof(string), false),
            ("S_DOT_COUNT", typeof(Int64), false),
            ("M_DOT_COUNT", typeof(Int64), false),
            ("L_DOT_COUNT", typeof(Int64), false),
            ("INK_USAGE", typeof(double), false),
            ("UPDATED", typeof(string), false)
        };

        /// <summary>
        /// SQL文を作成(URL画面から操作するよう作成)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public new static string MakeInsertQuery(string[] values)
        {
            // The new static members here resolve to JOB_TOTAL_INK_USAGE and its columns, not the
            // parent's.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
