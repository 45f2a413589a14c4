/*
 * Holds the agent's start-up switches: JSON and MQTT dump flags, log output mode, log level
 * filter, two audit-log flags and config-file creation. GetInstance creates one shared instance on
 * first use, and its private constructor runs Clear to load the defaults. SetOptionParam then
 * applies a command-line argument array on top of whatever values the instance already holds.
 * Until SetOptionParam has run, any caller sees only the defaults.
 */
using Gateway.Log;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// 起動オプションクラス
    /// シェルで-x:xxxで指定し、アプリ起動時の動作を指示するための機能
    /// </summary>
    class AppStartOption
    {
        /// <summary>
        /// クローンオブジェクトを作成
        /// シングルトンパターンでのオブジェクト作成
        /// </summary>
        private static AppStartOption myObject;

        /// <summary>
        /// JSONファイルのダンプの有無取得
        /// </summary>
        public bool DumpJsonOrg { get; private set; }

        /// <summary>
        /// MQTTの送受信メッセージのダンプの有無取得
        /// </summary>
        public bool DumpMqttMessage { get; private set; }

        /// <summary>
        /// ログ出力モードの取得
        /// </summary>
        public LogMode LogModeSetting { get; private set; }

        /// <summary>
        /// ログのフィルター取得
        /// </summary>
        public LogLevel LogLevelFilter { get; private set; }

        /// <summary>
        /// 動作確認用監査ログの出力有無を取得
        /// </summary>
        public bool LogTestOutput { get; private set; }

        /// <summary>
        /// 監査ログの出力有無を取得
        /// </summary>
        public bool LogOutputInformation { get; private set; }

        /// <summary>
        /// Configファイル作成有無を取得
        /// </summary>
        public bool MakeConfigFile { get; private set; }

        /// <summary>
        /// インスタンスの生成
        /// </summary>
        private AppStartOption()
        {
            // Defaults are set here so that an instance read before SetOptionParam runs, or
            // started with no arguments, already has working values.
            Clear();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Clear()
        {
            // JsonFileのダンプは最初はONにする
            DumpJsonOrg = true;
            // MQTTのメッセージのダンプは最初はONにする
            DumpMqttMessage = true;

            // ファイル出力指示にする
            LogModeSetting = LogMode.LOG_FILE;
            // エラーのログのみ出力にする
            LogLevelFilter = LogLevel.LEVEL_ERROR;
            //  動作確認用の監査ログは出力しない
            LogTestOutput = false;
            //  監査ログを出力する
            LogOutputInformation = true;
            // Configファイルは作らない
            MakeConfigFile = false;
        }

        /// <summary>
        /// singletonパターンでのインスタンスオブジェクト取得
        /// </summary>
        /// <returns>インスタンスオブジェクト</returns>
        public static AppStartOption GetInstance()
        {
            // オブジェクトのクローンがNULLの場合(初回のみ実行)
            if (myObject == null)
            {
                //  オブジェクトのクローンを作る
                myObject = new AppStartOption();
            }

            // Every call after the first returns the same object, so settings applied through
            // SetOptionParam are seen by all later callers of GetInstance.
            return myObject;
        }

        /// <summary>
        /// 起動オプションのセット
        /// </summary>
        /// <param name="option">シェルから渡された起動オプション</param>
        /// <param name="message">戻り時オプションに指定された無効値を返す</param>
        /// <returns>オプション情報を正しくセットできたか</returns>
        public bool SetOptionParam( string[] option, out string message)
        {
            // Arguments are applied left to right and none resets another, so a later switch
            // overrides an earlier one: for "-LL:1 -LL:3" the filter ends as LEVEL_ERROR. Clear is
            // not called here, so values from an earlier call stay unless overwritten. An empty
            // array changes nothing and returns true, and a null array throws at option.Length.
            message = "";

            // オプションでセットされた文字列を解析
            for (int i = 0; i < option.Length; i++)
            {
                // オプション指定の文字列で分岐
                switch (option[i])
                {
                    // JSONファイルのダンプ指示の場合
                    case "-jdump":
                        {
                            // JsonFileのダンプを有効にする
                            DumpJsonOrg = true;
                        }
                        break;

                    // MQTTの送受信メッセージのダンプ指示の場合
                    case "-mqDump":
                        {
                            // MQTTのメッセージのダンプを有効にする
                            DumpMqttMessage = true;
                        }
                        break;

                    // ログ出力モードパスをメッセージ出力指示にする
                    case "-LM:TRACE":
                        {
                            // メッセージ出力指示にする
                            LogModeSetting = LogMode.LOG_TRACE;
                        }
                        break;

                    // ログ出力モードパスをファイル出力指示にする
                    case "-LM:FILE":
                        {
                            // ファイル出力指示にする
                            LogModeSetting = LogMode.LOG_FILE;
                        }
                        break;

                    // ログレベルフィルターをすべて出力する指示にする
                    case "-LL:1":
                        {
                            // すべてのログを出力する
                            LogLevelFilter = LogLevel.LEVEL_DEBUG;
                        }
                        break;

                    // ログレベルフィルターをデバッグログ以外を出力する指示にする
                    case "-LL:2":
                        {
                            // デバッグログを除くログ出力
                            LogLevelFilter = LogLevel.LEVEL_INFORMATION;
                        }
                        break;

                    // ログレベルフィルターをエラーログのみ出力する指示にする
                    case "-LL:3":
                        {
                            // エラーのログのみ出力する
                            LogLevelFilter = LogLevel.LEVEL_ERROR;
                        }
                        break;

                    // 動作確認用ログ出力を有効にする
                    case "-LT":
                        {
                            // 動作確認用の監査ログを出力する
                            LogTestOutput = true;
                        }
                        break;

                    // 監査ログ出力を有効にする
                    case "-LI":
                        {
                            // 監査ログを出力する
                            LogOutputInformation = true;
                        }
                        break;

                    // Configファイルの作成を指示する
                    case "-mc":
                        {
                            // Configファイルを作る
                            MakeConfigFile = true;
                        }
                        break;

                    // Matching is exact and case-sensitive. An unrecognised argument, such as
                    // "-lm:trace", changes no setting and is returned in message.
                    default:
                        // Each rejected argument is appended with a trailing space, so {"-x",
                        // "-y"} yields "-x -y ".
                        message += option[i] + " ";
                        break;
                }
            }

            // message内が空でない時
            if (!string.IsNullOrEmpty(message))
            {
                // 無効な値があるので失敗を返す
                return false;
            }

            // A false result does not undo the recognised switches. With {"-LT", "-bad"},
            // LogTestOutput is already true when false is returned, and message holds "-bad ".
            return true;
        }
    }
}
