namespace Gateway.DB
{
    /// <summary>
    /// テーブルのデータを検索するときに指定する条件を格納するクラス
    /// </summary>
    public class SelectCondition
    {
        // 取得最大行の初期値
        private static readonly int DEFAULT_MAX_ROW = 10;

        /// <summary>
        /// テーブル名
        /// </summary>
        public GatewayTable TableName;

        /// <summary>
        /// 取得行の最大値
        /// </summary>
        public int MaxRow;

        /// <summary>
        /// 検索条件用の文字列
        /// </summary>
        public string Where;

        /// <summary>
        /// 自由に記述可能な文字列
        /// </summary>
        public string AdvancedQuery;

        /// <summary>
        /// テーブル名を未定義で初期化する
        /// </summary>
        public SelectCondition()
        {
            // undefine is not mapped by DBDataFormatSelector, so the table must be set before this
            // condition is used.
            TableName = GatewayTable.undefine;
            MaxRow = DEFAULT_MAX_ROW;
            Where = null;
            AdvancedQuery = null;
        }

        /// <summary>
        /// 引数で受け取った値で初期化する
        /// </summary>
        /// <param name="table">テーブル</param>
        /// <param name="max">取得行の最大値</param>
        /// <param name="where">WHERE句</param>
        public SelectCondition(GatewayTable table, int max, string where)
        {
            // Where is stored as given; an AdvancedQuery set through this constructor stays null.
            TableName = table;
            MaxRow = max;
            Where = where;
        }

        /// <summary>
        /// テーブルと直接入力用文字列で初期化する
        /// </summary>
        /// <param name="table">テーブル</param>
        /// <param name="advancedQuery">直接入力用文字列</param>
        public SelectCondition(GatewayTable table, string advancedQuery)
        {
            // MaxRow stays 0 and Where stays null here, not the default of 10.
            TableName = table;
            AdvancedQuery = advancedQuery;
        }
    }
}
