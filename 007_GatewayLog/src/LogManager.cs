/*
 * Routes log lines to the console, the trace listeners or a daily log file, depending on the mode
 * set by Init. Init must succeed before OutputLog writes anything, and a second Init is ignored
 * until Dispose clears the state. OutputLog drops messages above the level filter and builds the
 * line from a header template when prefixes are on. In file mode it writes under a named mutex and
 * switches to a new yyyyMMdd.log through ChangeNextFile when the date changes. DeleteOldFiles
 * prunes the oldest .log files in that folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using Gateway.CommonLib;

namespace Gateway.Log
{
    /// <summary>
    /// Levels rise with verbosity: NORMAL is 0, DETAIL is 1 and MAX is 2. The aliases below only
    /// reuse these three values.
    /// </summary>
    public enum LogLevel
    {
        NORMAL = 0, //必ず必要な重要ログ
        DETAIL, //詳細を見たければ
        MAX, //可能なだけ出力

        // 呼び出し側で使われている別名
        ERROR = NORMAL, ERR = NORMAL, Error = NORMAL, LEVEL_ERROR = NORMAL, FATAL = NORMAL, Fatal = NORMAL, High = NORMAL, Level1 = NORMAL,
        WARN = NORMAL, Warn = NORMAL, WARNING = NORMAL, LEVEL_WARN = NORMAL,
        INFO = DETAIL, LEVEL_INFO = DETAIL, LEVEL_INFORMATION = DETAIL, Level2 = DETAIL,
        DEBUG = MAX, LEVEL_DEBUG = MAX, DEBG2 = MAX, TRC = MAX, LOG_TRACE = MAX
    }

    public enum LogType
    {
        INFO = 0,
        WARNING,
        ERROR, //recoverable error
        FATAL   //error
    }

    /// <summary>
    /// Each mode takes one route except BOTH, which writes to the console and to trace. FILE writes
    /// only to the file, and the aliases map onto CONSOLE and FILE.
    /// </summary>
    public enum LogMode
    {
        NO_OUT = 0,
        CONSOLE,
        DEBUG_WIN,
        BOTH,
        FILE,

        // 呼び出し側で使われている別名
        LOG_FILE = FILE,
        LOG_TRACE = CONSOLE,
        ConsoleOut = CONSOLE
    };

    /// <summary>
    /// ログ出力の管理クラス
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Template for each prefixed line. Init prepends the caller's header or EPGW to it, and
        /// OutputLog replaces each #...# placeholder.
        /// </summary>
        private static String DEBUG_WINDOW_HEADER = "#Type#, #Level#, #Date#, #Function#, #Message#";

        /// <summary>
        /// A named mutex serializes file writes across threads and also across processes on the
        /// machine that open the same name.
        /// </summary>
        private static Mutex _fileLogMutex = new Mutex(false, "LogOutToFile");
        private const long LOG_FILE_INFINITY = -1;

        private static bool _initSuccess = false;
        private static LogMode _logMode = LogMode.NO_OUT;
        private static LogLevel _outputLevelFilter = LogLevel.NORMAL;
        private static bool _outputLogInfo = false;
        private static StreamWriter _streamWriter = null;
        private static string _logDirPath;
        /// <summary>
        /// Date of the file the writer currently appends to. It is compared on each write to detect
        /// a change of day.
        /// </summary>
        private static string _currentLogFileDate_yyyyMMdd;
        private static string _fullFilePath;

        /// <summary>
        /// ログファイル初期化処理
        /// </summary>
        /// <param name="mode">ログの出力モード。コンソール or デバッグウィンドウ</param>
        /// <param name="level">ログのレベル。highレベルを選ぶと多く出力される</param>
        /// <param name="outputLogInfo">ログのプリフィックス情報を出力するかどうか。trueがプリフィックス出力。0=LogManager呼び出し開始時間、1=種別(INFO/WARN/ERROR)、2=出力レベル、3=出力時刻、4=呼び出し階層、5=出力メッセージ</param>
        /// <param name="header">ログのヘッダ情報</param>
        /// <param name="targetDir">ログファイルを出力するフォルダ名（勝手にAppフォルダ下の"log"フォルダの下）。Null or 空を指定すると、Appフォルダにlogフォルダを作ってその下に出力する</param>
        public static void Init(LogMode mode, LogLevel level, bool outputLogInfo, string header = null, string targetDir = null)
        {
            // Repeat calls return before touching any state, so the first mode, level and header
            // stay in effect until Dispose.
            if (_initSuccess)
            {
                return;
            }

            if (String.IsNullOrEmpty(header))
            {
                DEBUG_WINDOW_HEADER = "EPGW, " + DEBUG_WINDOW_HEADER;
            }
            else
            {
                DEBUG_WINDOW_HEADER = header + ", " + DEBUG_WINDOW_HEADER;
            }

            _logMode = mode;
            _outputLevelFilter = level;

            // Only FILE mode opens a writer. The other modes leave _logDirPath unset, which makes
            // DeleteOldFiles return 0.
            if (_logMode == LogMode.FILE)
            {
                string appDir;
                if (string.IsNullOrEmpty(targetDir))
                {
                    appDir = PathInfo.GetAppDirectory();
                }
                else
                {
                    appDir = PathInfo.GetDbFileDirectory() + "\\" + targetDir; //appDir
                }

                Directory.CreateDirectory(appDir + "\\log");

                _currentLogFileDate_yyyyMMdd = DateTime.Now.ToString("yyyyMMdd");

                _logDirPath = appDir + "\\log" + @"\";
                _fullFilePath = _logDirPath + _currentLogFileDate_yyyyMMdd + ".log";

                // true appends, so a restart on the same day continues that day's file.
                _streamWriter = new StreamWriter(_fullFilePath
                                                            , true
                                                            , new UTF8Encoding(false));
                // Forcing prefixes also keeps rollover working. OutputLog fills currentDate only
                // when this flag is true, and an empty currentDate would differ from the stored
                // date on every write.
                _outputLogInfo = true;  //ファイルだったら必ず日付などを入れて管理できるようにする
            }
            else
            {
                _outputLogInfo = outputLogInfo;
            }
            _initSuccess = true;
        }

        public static void OutputLog(String function, String message, LogType type, LogLevel level)
        {

            if (_initSuccess == false)
                return;

            //出力されないようにチェック
            if (_logMode == LogMode.NO_OUT)
                return;

            // Example: with filter DETAIL, NORMAL (0) and DETAIL (1) pass while MAX (2) is
            // dropped. With filter NORMAL, only NORMAL passes.
            if (level > _outputLevelFilter)
                return;

            string currentDate = "";
            String outputMessage = null;
            if (_outputLogInfo)
            {
                DateTime now = System.DateTime.Now;
                currentDate = now.ToString("yyyyMMdd");
                String nowDateTime = now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzzz");
                // With header GW, the call ("Run", "done", ERROR, NORMAL) becomes GW, ERROR, a
                // level name, a timestamp with offset, Run, "done". The level name may be any
                // alias sharing the value, such as WARN for NORMAL. A null function makes Replace
                // remove the #Function# placeholder.
                outputMessage = DEBUG_WINDOW_HEADER.Replace("#Type#", type.ToString())
                                                    .Replace("#Level#", level.ToString())
                                                    .Replace("#Date#", nowDateTime)
                                                    .Replace("#Function#", function)
                                                    .Replace("#Message#", "\"" + message + "\"");
            }
            else
            {
                outputMessage = message;
            }

            if (_logMode == LogMode.CONSOLE || _logMode == LogMode.BOTH)
            {
                Console.WriteLine(outputMessage);
            }

            //EPG_Windowのデバッグウィンドウに突っ込む
            if (_logMode == LogMode.DEBUG_WIN || _logMode == LogMode.BOTH)
            {
                Trace.WriteLine(outputMessage);
            }
            else if (_logMode == LogMode.FILE && _streamWriter != null)
            {
                // File output happens only in FILE mode, and a null writer skips it. The mutex is
                // taken before the date check so the close and reopen in ChangeNextFile cannot
                // interleave with another thread's write.
                _fileLogMutex.WaitOne();
                try
                {
                    // On the first write of a new day the dates differ, so the old file is closed
                    // and the new day's file is opened before writing.
                    if (_currentLogFileDate_yyyyMMdd != currentDate)
                    {
                        ChangeNextFile(currentDate);
                    }
                    _streamWriter.WriteLine(outputMessage);
                    // Flushing every line puts it in the file at once rather than leaving it in
                    // the writer's buffer until Close.
                    _streamWriter.Flush();
                }
                finally
                {
                    // Released even when a write or the reopen throws.
                    _fileLogMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Convenience overloads. This one passes an empty function name, and the I, E, W and F
        /// variants fix the LogType. Their default level is DETAIL for INFO and NORMAL for the
        /// others.
        /// </summary>
        public static void OutputLog(String message, LogType type, LogLevel level)
        {
            OutputLog("", message, type, level);
        }

        public static void OutputLogI(String function, String message, LogLevel level = LogLevel.DETAIL)
        {
            OutputLog(function, message, LogType.INFO, level);
        }

        public static void OutputLogE(String function, String message, LogLevel level = LogLevel.NORMAL)
        {
            OutputLog(function, message, LogType.ERROR, level);
        }

        public static void OutputLogW(String function, String message, LogLevel level = LogLevel.NORMAL)
        {
            OutputLog(function, message, LogType.WARNING, level);
        }
        public static void OutputLogF(String function, String message, LogLevel level = LogLevel.NORMAL)
        {
            OutputLog(function, message, LogType.FATAL, level);
        }

        public static void Dispose()
        {
            // Clearing the flag and the mode makes OutputLog return early and lets Init run again.
            // _logDirPath is kept, so DeleteOldFiles still works on the last folder.
            _initSuccess = false;
            _logMode = LogMode.NO_OUT;
            _outputLevelFilter = LogLevel.NORMAL;
            _outputLogInfo = false;
            if(_streamWriter != null)
            {
                _streamWriter.Close();
                _streamWriter = null;
            }
        }

        public static void AllOutputMessage()
        {
            if (_initSuccess == false)
                return;

            // Writes a heading plus one line per type and level, so the lines that appear show the
            // active filter. Example: filter DETAIL gives the heading plus NORMAL and DETAIL for
            // each of the four types, 9 lines in all.
            OutputLog(null, "Output Log setting is...", LogType.INFO, LogLevel.NORMAL);
            OutputLog(null, "INFO.NORMAL", LogType.INFO, LogLevel.NORMAL);
            OutputLog(null, "INFO.DETAIL", LogType.INFO, LogLevel.DETAIL);
            OutputLog(null, "INFO.MAX", LogType.INFO, LogLevel.MAX);

            OutputLog(null, "WARNING.NORMAL", LogType.WARNING, LogLevel.NORMAL);
            OutputLog(null, "WARNING.DETAIL", LogType.WARNING, LogLevel.DETAIL);
            OutputLog(null, "WARNING.MAX", LogType.WARNING, LogLevel.MAX);

            OutputLog(null, "ERROR.NORMAL", LogType.ERROR, LogLevel.NORMAL);
            OutputLog(null, "ERROR.DETAIL", LogType.ERROR, LogLevel.DETAIL);
            OutputLog(null, "ERROR.MAX", LogType.ERROR, LogLevel.MAX);

            OutputLog(null, "FATAL.NORMAL", LogType.FATAL, LogLevel.NORMAL);
            OutputLog(null, "FATAL.DETAIL", LogType.FATAL, LogLevel.DETAIL);
            OutputLog(null, "FATAL.MAX", LogType.FATAL, LogLevel.MAX);
        }

        /// <summary>
        /// 指定された件数を超えた古いログファイルを削除する
        /// </summary>
        /// <param name="limitData">ログの最大個数</param>
        /// <returns>削除件数。取得に失敗した場合は0が返る</returns>
        public static int DeleteOldFiles(int limitData)
        {
            if(String.IsNullOrWhiteSpace(_logDirPath))
            {
                return 0;
            }
            int deleted_count = 0;
            
            //日付昇順にソートした全部のファイル（配列）を取得
            string[] logFiles = Directory.GetFiles(_logDirPath, "*.log", System.IO.SearchOption.TopDirectoryOnly)
                .OrderBy(f => File.GetCreationTime(f)).ToArray();

            int all_files_count = logFiles.Length;
            int delete_count = 0;
            // Example: 12 files with limitData 10 delete the two oldest. A failure on one file is
            // swallowed and not counted, so the result can be below delete_count.
            if(all_files_count > limitData)
            {
                delete_count = all_files_count - limitData;
                for(int i = 0; i < delete_count; i++)
                {
                    try
                    {
                        if (!File.Exists(logFiles[i]))
                        {
                            continue;
                        }

                        File.Delete(logFiles[i]);
                        deleted_count++;
                    }
                    catch(Exception)
                    {
                        //継続してログ削除を行う
                    }
                }
            }

            return deleted_count;
        }

        private static Int64 CheckLogFileSize()
        {
            // Reads the current file's size through FileInfo, whose Length throws if the file does
            // not exist.
            FileInfo info = new FileInfo(_fullFilePath);
            return info.Length;
        }

        /// <summary>
        /// 「年月日」指定で次ファイルに切り替えを行う
        /// </summary>
        /// <param name="nextFileDatetimeStr">instance変数：_logDirPath + 指定「年月日」の文字列 + ".log"</param>
        private static void ChangeNextFile(String nextFileDatetimeStr)
        {
            if (_streamWriter != null)
            {
                _streamWriter.Close();
                _streamWriter = null;
            }

            // The path is rebuilt from _logDirPath and the given yyyyMMdd string, giving
            // log\yyyyMMdd.log.
            _fullFilePath = _logDirPath + nextFileDatetimeStr + ".log";
            _streamWriter = new StreamWriter(_fullFilePath, true, new UTF8Encoding(false));
            // The date is stored only after the new writer opens. If opening throws, _streamWriter
            // stays null and later file writes are skipped.
            _currentLogFileDate_yyyyMMdd = nextFileDatetimeStr;
        }
    }
}
