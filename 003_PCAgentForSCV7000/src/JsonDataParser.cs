using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace PCAgentForSCV7000 {
    /// <summary>
    /// Base for one report section. A subclass declares which DataType flags trigger it and builds
    /// zero or more JObjects per call; the generator merges the j-th object of every event parser
    /// into the j-th device entry.
    /// </summary>
    abstract class JsonDataParser {
        /// <summary> リアルタイム取得情報格納用extraParamキー </summary>
        public static readonly string REALTIME_DATA_MODE = "REAL_TIME";
        /// <summary> JsonDataParser 成功 </summary>
        public static readonly int SUCCESS = 0;
        /// <summary> JsonDataParser 失敗(致命的) </summary>
        public static readonly int ERROR_FATAL = -1;
        /// <summary> JsonDataParser 失敗(Init未実行) </summary>
        public static readonly int ERROR_BEFORE_INIT = -2;
        /// <summary> JsonDataParser 失敗(引数異常) </summary>
        public static readonly int ERROR_PARAM = -3;
        /// <summary> JsonDataParser 失敗(先方都合による一時的失敗) </summary>
        public static readonly int ERROR_OFFLINE = -4;
        /// <summary> JsonDataParser 失敗(DB取得データ形式不正) </summary>
        public static readonly int ERROR_DB_INVALID_DATA = -10;
        /// <summary> JsonDataParser 失敗(テンプレートJsonファイル読み込み失敗) </summary>
        public static readonly int ERROR_READ_TEMPLATE = -20;
        /// <summary> JsonDataParser 失敗(Jsonの編集対象のObjectがNothing) </summary>
        public static readonly int ERROR_NO_TARGET_OBJECT = -21;

        /// <summary> JSON情報 </summary>
        private DataType _dataType;

        /// <summary> JSON情報 </summary>
        public DataType Type
        {
            get
            {
                return _dataType;
            }

            protected set
            {
                _dataType = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type"> Json書式種別 </param>
        public JsonDataParser(DataType type)
        {
            _dataType = type;
        }

        /// <summary>
        /// 共通Update確認処理
        /// </summary>
        /// <param name="extraParam">付加情報格納</param>
        /// <returns>true成功、false失敗</returns>
        protected bool CommonCheckUpdate(Dictionary<string, string> extraParam)
        {
            // When the offline key is present, parsers using this check produce no update.
            // extraParam must be non-null or ContainsKey throws.
            if (extraParam.ContainsKey(JsonParserStatusData.EXTRA_KEY_BE_OFFLINE))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update確認処理
        /// </summary>
        /// <remarks>
        /// 通知するデータ反映処理の場合のみで有効
        /// </remarks>
        /// <param name="data">更新テーブルとそのデータ情報</param>
        /// <param name="extraParam">付加情報格納</param>
        /// <returns>true成功、false失敗</returns>
        public virtual bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            // By default a parser always runs when its Type matches, with no change check of its
            // own.
            return true;
        }

        /// <summary>
        /// Json編集処理
        /// </summary>
        /// <param name="data">更新テーブルとそのデータ情報 </param>
        /// <param name="extraParam">編集パラメータ</param>
        /// <param name="contents">編集結果格納用Object</param>
        /// <returns> 処理結果 </returns>
        public abstract int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents);
    }
}
