using System;

namespace Gateway.DB
{
    /// <summary>
    /// Table format for TOTAL_FLUSHING_CONSUMPTION. It reuses the base constructor, which builds
    /// its layout from the parent's TableColumnDef; the table name is its own.
    /// </summary>
    public class DBDataFormatTotalFlushingInkConsumption : DBDataFormatTotalInkConsumption
    {
        /// <summary>
        /// カラムの名称について
        /// </summary>
        public new static readonly string NAME_TABLE = "TOTAL_FLUSHING_CONSUMPTION";

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DBDataFormatTotalFlushingInkConsumption()
        {
            Table = NAME_TABLE;
        }

        /// <summary>
        /// カラムの定義について
        /// </summary>
        public new static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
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
            // The new static members here resolve to this class's table name and columns, not the
            // parent's.
            return MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
