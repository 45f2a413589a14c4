/*
 * Holds one piece of data to be sent: a file name, its contents, a SendTarget value and a time
 * stamp. All four values go to the constructor, which writes the backing fields directly. The
 * property setters are private, so an item cannot be changed after it is built.
 */
using System;

namespace PCAgentForSCV7000
{    /// <summary>
     /// 送信データの内容クラス
     /// </summary>
    public class SendItem
    {
        /// <summary>
		/// ファイル名
		/// </summary>
		private string _filename = null;

        /// <summary>
		/// 送信内容
		/// </summary>
		private string _contents = null;

        /// <summary>
		/// 送信データの種類
		/// </summary>
		private SendTarget _type;

        /// <summary>
        /// ファイル名ゲッター
        /// </summary>
        public string FileName
        {
            // Returns the file name exactly as given to the constructor, which may be null.
            get 
            {
                return _filename;
            }
            private set
            {
                _filename = value;
            }
        }

        /// <summary>
        /// 送信データ内容ゲッター
        /// </summary>
        public string Contents
        {
            get
            {
                return _contents;
            }
            private set
            {
                _contents = value;
            }
        }

        /// <summary>
        /// 送信要求の種類ゲッター
        /// </summary>
        public SendTarget Type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }

        /// <summary>
		/// 情報取得時間を保持する.
		/// </summary>
		private DateTime _setDate = new DateTime();

        /// <summary>
        /// インスタンス作成時間ゲッター
        /// </summary>
        public DateTime SetDate
        {
            get
            {
                return _setDate;
            }
            private set
            {
                _setDate = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendItem(string filename, string contents, SendTarget type, DateTime setDate)
        {
            _filename = filename;
            _contents = contents;
            _type = type;
            // The time stamp is stored as passed; the class neither reads the clock nor checks the
            // value.
            _setDate = setDate;
        }
    }
}
