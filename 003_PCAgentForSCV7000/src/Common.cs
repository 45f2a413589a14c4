/*
 * Shared definitions for the agent: flag and enum types that pick which data is sent, helpers that
 * build configuration paths, date-string conversions, and lookup tables between Gateway codes and
 * agent ids. The Path helpers join folders with backslashes. They give a base config folder next
 * to the running executable and a per-device folder under the common application data folder, and
 * both hold a file of the same name. The Convert helpers log each failure at FATAL and rethrow, so
 * callers still see the exception. The ink lookups search InkInfoDataSet by name or by position
 * and return -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Gateway.Log;

namespace PCAgentForSCV7000
{
    //
    // リモートコンソールへの送信データ取得タイプ
    // ※複数の送信データタイプを組み合わせる場合は、bit和（OR）を取って指定してください
    //  例）DataType.REAL_TIME | DataType.PERIODIC_DAY  リアルタイム送信＆日ごと送信の場合
    //
    [Flags]
    enum DataType
    {
        /// <summary>
        /// Each value is a separate bit, so values combine with OR. In StatusMonitor only
        /// NON_PERIODIC, PERIODIC_HOUR, PERIODIC_DAY and REAL_TIME choose Gateway tables, and
        /// ConvertDataTypeToString never emits a code for HEADER.
        /// </summary>
        HEADER = 1,           // ヘッダ項目
        PERIODIC_DAY = 2,     // 日ごと
        PERIODIC_HOUR = 4,    // 時間ごと
        NON_PERIODIC = 8,     // 単発
        APP_START = 16,       // アプリ起動時
        APP_END = 32,         // アプリ終了時
        REAL_TIME = 64,       // リアルタイム
    };

    /// <summary>
    /// 送信先情報
    /// </summary>
    public enum SendTarget
    {
        /// <summary>
        /// Only TEST is given a value and the others follow in declaration order, so REAL_TIME is 1
        /// and GET_CERT is 4. Reordering the members changes their numbers.
        /// </summary>
        TEST = 0,   // テスト送信
        REAL_TIME,    // リアルタイム送信
        PERIODIC,      // 時間単位送信
        EVENT,         // 単発
        GET_CERT
    };

    /// <summary>
    /// 送信タイプ（GET/POST）
    /// </summary>
    public enum SendType
    {
        GET = 0,    // GET
        POST        // POST
    };

    /// <summary>
    /// 各プロジェクト共通の定数定義
    /// </summary>
    static class Common
    {
        /// <summary>
        /// ファイルパス定義
        /// </summary>
        public static class Path
        {
            /// <summary>
            /// Folder names that GetConfigDirectory joins under the common application data folder;
            /// changing either one moves where the per-device config file is read and written.
            /// </summary>
            static readonly string CONPANY_NAME = "MIVOLIX";
            static readonly string APP_NAME = "DC Agent for SC-V7000";
            /// <summary>
            /// CONFIG_FILE_DIR and CONFIG_FILE_NAME are used by both the base and the per-device
            /// paths, so the two config files differ only in their parent folder.
            /// </summary>
            static readonly string CONFIG_FILE_DIR = "Config";
            static readonly string CONFIG_FILE_NAME = "DcAgentSCV7000Config.xml";

            /// <summary>
            /// StatusMonitor.CheckGatewayProccess compares this for exact equality with the
            /// CompanyName in a running process's file version info; a process whose file carries
            /// any other company name is not accepted as the Gateway.
            /// </summary>
            public static readonly string MANUFACTURER = "IXVOMEX MIVOLIX CORPORATION";

            /// <summary>
            /// プライベートキーの名前を設定します。
            /// </summary>
            public static readonly string PRIVATE_KEY_FILE_NAME = "private.pem";

            /// <summary>
            /// 証明書の名前を設定します
            /// </summary>
            public static readonly string CERTIFICATION_FILE_NAME = "device.pem";

            public static readonly string CA_ROOT_CERT_NAME = "AwsRootCA1.pem";
            /// <summary>
            /// デバイス共通設定ファイルフルパス取得
            /// </summary>
            public static string GetBaseConfigDirectory()
            {
                // Uses the folder of the entry assembly, so the result follows the executable that
                // started the process rather than the working directory. It ends in the Config
                // subfolder, with no trailing separator.
                return System.IO.Path.GetDirectoryName(
                    Assembly.GetEntryAssembly().Location) + "\\" + CONFIG_FILE_DIR;
            }

            /// <summary>
            /// デバイス共通設定ファイルフルパス取得
            /// </summary>
            public static string GetBaseConfigFilePath()
            {
                // Appends the config file name to GetBaseConfigDirectory; nothing checks that the
                // file exists.
                return GetBaseConfigDirectory() + "\\" + CONFIG_FILE_NAME;
            }

            /// <summary>
            /// 実行フォルダ（カレント）フルパス取得
            /// </summary>
            public static string GetCurrentPath()
            {
                // The same folder that GetBaseConfigDirectory starts from, without the Config
                // subfolder; Environment.CurrentDirectory is not consulted.
                return System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }

            /// <summary>
            /// アプリ設定ファイルフルパス取得
            /// </summary>
            public static string GetConfigDirectory()
            {
                // Built under CommonApplicationData, a machine-wide folder shared by all users,
                // followed by the vendor folder, the application folder and Config; nothing here
                // creates the folders.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        "\\" + CONPANY_NAME + "\\" + APP_NAME + "\\" + CONFIG_FILE_DIR;
            }

            /// <summary>
            /// デバイス毎の設定ファイルのパス
            /// </summary>
            /// <returns></returns>
            public static string GetConfigFile()
            {
                // StatusMonitor.CheckPrinterIsRegistered writes the encrypted config to this path
                // when it first records the printer's serial number, model and manufacturer.
                return GetConfigDirectory() + "\\" + CONFIG_FILE_NAME;
            }


        }

        //
        // 各種コンバート処理
        //
        public class Convert
        {
            /// <summary>
            /// string -> DateTime
            /// </summary>
            /// <param name="strDateTime"></param>
            /// <returns></returns>
            public static DateTime ConvertStringToDateTime(string strDateTime)
            {
                // This DateTime(0) start value is never returned on failure, because the catch
                // rethrows. DateTime.Parse uses the current culture, so the text it accepts
                // depends on the machine's regional settings.
                DateTime dateTime = new DateTime(0);
                try
                {
                    dateTime = DateTime.Parse(strDateTime);
                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF("Common.Convert.ConvertStringToDateTime", ex.Message, LogLevel.FATAL);

                    // A bare throw keeps the original stack trace; callers must handle
                    // FormatException, or ArgumentNullException for null input, themselves.
                    throw;
                }

                return dateTime;
            }

            /// <summary>
            /// string -> DateTime
            /// </summary>
            /// <param name="iso8601DateTime"></param>
            /// <returns></returns>
            public static DateTime ConvertISO8601ToDateTime(string iso8601DateTime)
            {

                DateTime dateTime = new DateTime(0);
                try
                {
                    // Only the exact patterns in Connector.ISO8601DateTimeFormats are accepted,
                    // read with the invariant culture. With DateTimeStyles.None a string without
                    // an offset gives a DateTime of Kind Unspecified, which
                    // ConvertDatetimeToUTCString then treats as local time.
                    dateTime = DateTime.ParseExact(
                                    iso8601DateTime,
                                    Gateway.DB.Connector.ISO8601DateTimeFormats,
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    System.Globalization.DateTimeStyles.None);

                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF("Common.Convert.ConvertIso8601ToDateTime", ex.Message, LogLevel.FATAL);

                    throw;
                }

                return dateTime;
            }

            /// <summary>
            /// DateTime -> UTC string
            /// </summary>
            /// <param name="dateTime"></param>
            /// <returns></returns>
            public static string ConvertDatetimeToUTCString(DateTime dateTime)
            {
                try
                {
                    // ConvertTimeToUtc treats Local and Unspecified values as local time and
                    // returns a Utc-kind value unchanged, so a value already in UTC is not shifted
                    // twice.
                    DateTime dataUTC = TimeZoneInfo.ConvertTimeToUtc(dateTime);
                    // The result is always 16 characters: eight date digits, a literal T, six time
                    // digits and a literal Z, with no separators.
                    return dataUTC.ToString("yyyyMMdd'T'HHmmss'Z'"); // AWSのフォーマットに指定し直す
                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF("Common.Convert.ConvertDatetimeToUTCString", ex.Message, LogLevel.FATAL);
                    throw;
                }
            }

            /// <summary>
            /// iso8601形式の現地時間をISO8601形式のUTC標準時へ変換
            /// </summary>
            /// <param name="local">iso8601 datetime string</param>
            /// <returns>UTC datetime string</returns>
            public static string ConvertISO8601LocaolToGlobal(string local)
            {
                // Convert here names this nested class, not System.Convert. When parsing fails,
                // the inner method has already logged at FATAL, so this catch adds a second entry
                // for the same input before rethrowing.
                try
                {
                    //現地時間をUTCに直す
                    return Convert.ConvertDatetimeToUTCString(
                        Convert.ConvertISO8601ToDateTime(local)); // timestampが現地時間なので標準時に直す
                }
                catch (Exception ex)
                {
                    LogManager.OutputLogF("Common.Convert.ConvertISO9601LocaolToGlobal", ex.Message, LogLevel.FATAL);
                    throw;
                }
            }

            /// <summary>
            /// fileのtype=ealryの時はNN/ST/ED
            /// fileのtype＝periodの時はDY/HR
            /// いずれでもない場合はDY/HR/NN/ST/ED/RT
            /// </summary>
            /// <param name="fileType"></param>
            /// <param name="type"></param>
            /// <returns></returns>
            public static string ConvertDataTypeToString(string fileType, DataType type)
            {
                string strType = ""; //DataTypeは("DY","HR","NN","ST","ED")の用紙を"+"でつなぎ文字列にする
                //e.g) 1) DataType.PERIODIC_DAY|DataType.NON__PERIODIC
                //     2) "DY+NN"

                if (fileType == null) { fileType = ""; }
                // fileType is compared case-sensitively: only an uppercase E or P picks a
                // restricted set, and any other value, null included, takes the full set.
                if (fileType == "E")
                {

                    // Example: fileType "E" with APP_START | REAL_TIME (16 | 64 = 80) yields only
                    // "ST", because RT is not checked in this branch.
                    if ((type & DataType.NON_PERIODIC) != 0) { strType += "NN" + "+"; }
                    if ((type & DataType.APP_START) != 0) { strType += "ST" + "+"; }
                    if ((type & DataType.APP_END) != 0) { strType += "ED" + "+"; }

                }
                else if (fileType == "P")
                {

                    if ((type & DataType.PERIODIC_DAY) != 0) { strType += "DY" + "+"; }
                    if ((type & DataType.PERIODIC_HOUR) != 0) { strType += "HR" + "+"; }

                }
                else
                {

                    // Codes always come out in this fixed order, whatever order the flags were
                    // combined in.
                    if ((type & DataType.PERIODIC_DAY) != 0) { strType += "DY" + "+"; }
                    if ((type & DataType.PERIODIC_HOUR) != 0) { strType += "HR" + "+"; }
                    if ((type & DataType.NON_PERIODIC) != 0) { strType += "NN" + "+"; }
                    if ((type & DataType.APP_START) != 0) { strType += "ST" + "+"; }
                    if ((type & DataType.APP_END) != 0) { strType += "ED" + "+"; }
                    if ((type & DataType.REAL_TIME) != 0) { strType += "RT" + "+"; }
                }

                // Each code was appended with a trailing plus, so one character is cut. When no
                // bit matched, the string stays empty and is returned as an empty string rather
                // than null.
                if (strType.Length > 0)
                {
                    strType = strType.Substring(0, strType.Length - 1);
                }
                return strType;
            }
        }

        //
        // パーツIDコード変換定義
        //
        public static class PartsIdDefinition
        {
            //
            // DB Agentでのパーツ交換履歴で使用するpartsIdとAgent側で定義している文字列の対応
            //
            public static readonly Dictionary<string, int> PartsIdConverter = new Dictionary<string, int>()
            {
                {"00", 0},
                {"03", 3},
                {"02", 2},
                {"04", 4},
                {"05", 5},
                {"06", 6},
                {"07", 7},
                {"08", 8},                
                {"21", 33},
                {"22", 34},                
                {"23", 35},
                {"24", 36},
                {"25", 37},
                {"26", 38},
                {"27", 39},
                {"28", 40},
                {"31", 49},
                {"51", 210},
                {"65", 177},
                {"66", 178},
                {"71", 211},
                {"72", 209},
                {"A0", 28},
                {"A2", 29},
                {"A3", 113},
                {"A5", 129},
                {"B1", 82},
                {"B3", 81},
                {"B4", 83},
                {"B5", 30},
                {"B6", 227},
                {"C1", 225},
                {"C2", 226},
                {"D1", 193},
                {"D2", 194},
                {"D3", 195},
                {"D9", 97},
                {"E1", 98},
                {"E2", 99},
                {"E3", 100},
                {"E7", 101},
                {"E8", 65},
                {"E9", 161},
                {"EA", 162},
                {"EB", 163},
                {"ED", 102},
                {"EE", 103},
                {"F8", 145},
                {"M01", (int)Enums.PartsId.FeedRoler},
                {"M02", (int)Enums.PartsId.CleaningRoler},
                {"M03", (int)Enums.PartsId.WipingRoler},
                {"M04", 19},
                {"M05", 20},
                {"M06", 21},
                {"M07", 22},
                {"M08", 23},
                {"M09", 24},
                {"M10", 25},
                {"M11", 26},
                {"M12", 27},
                {"U01", 222},
                {"U02", 223},
                {"U03", 224},
                {"U04", 199},
                {"U05", 147},
            };
        }

        //
        // 言語IDコード変換定義
        //
        public static class LanguageDefinition
        {
            /// <summary>
            /// Keys are English names compared case-sensitively and mapped to consecutive ids 0 to
            /// 11. The indexer throws KeyNotFoundException for a name not listed, so looking up an
            /// unknown name needs TryGetValue or ContainsKey to avoid the exception.
            /// </summary>
            public static readonly Dictionary<string, int> LanguageIdSet = new Dictionary<string, int>()
            {
                { "Japanese", 0 },
                { "English", 1 },
                { "French", 2 },
                { "Italian", 3 },
                { "German", 4 },
                { "Spanish", 5 },
                { "Portuguese", 6 },
                { "Dutch", 7 },
                { "Russian", 8 },
                { "Korean", 9 },
                { "Traditional Chinese", 10},
                { "Simplified Chinese", 11},
            };
        }

        //
        // インクID定義
        //
        public static class InkInfoDefinition
        {
            /// <summary>
            /// Immutable pair: InkName is the display name matched by GetInkId(string), and
            /// Position is the slot number matched by GetInkId(int).
            /// </summary>
            public class InkIdSet
            {
                public readonly string InkName;
                public readonly int Position;

                public InkIdSet(string inkName, int position)
                {
                    this.InkName = inkName;
                    this.Position = position;
                }
            }

            /// <summary>
            /// Linear search over InkInfoDataSet that compares names with ordinal, case-sensitive
            /// equality and returns the cartridge id key. For example, "Gray" gives
            /// (int)Enums.CartridgeId.GY, while "gray" or an unlisted name gives -1. Names are
            /// unique in the table, so enumeration order does not change the result.
            /// </summary>
            public static int GetInkId(string colorName)
            {
                // -1 is the not-found result, the same value InkStatusIDSet maps to codes that
                // have no cartridge.
                int inkId = -1;
                foreach (var id in InkInfoDataSet) {
                    if (id.Value.InkName == colorName) {
                        inkId = id.Key;
                        break;
                    }
                }

                return inkId;
            }

            /// <summary>
            /// The same search by position. Positions 0 to 9 each match one entry, so GetInkId(4)
            /// returns the Gray cartridge id, and any other number returns -1.
            /// </summary>
            public static int GetInkId(int position)
            {
                int inkId = -1;
                foreach (var id in InkInfoDataSet)
                {
                    if (id.Value.Position == position)
                    {
                        inkId = id.Key;
                        break;
                    }
                }

                return inkId;
            }

            /// <summary>
            /// Positions here are not the Gateway ink indexes of GatewayInKIdToAgentInkId: position
            /// 4 is Gray here, while Gateway index 4 maps to LC. An index from one table must not
            /// be used in the other.
            /// </summary>
            public static readonly Dictionary<int, InkIdSet> InkInfoDataSet = new Dictionary<int, InkIdSet>()
            {
                {(int)Enums.CartridgeId.C, new InkIdSet("Cyan",               0)},
                {(int)Enums.CartridgeId.M, new InkIdSet("Magenta",            1)},
                {(int)Enums.CartridgeId.Y, new InkIdSet("Yellow",             2)},
                {(int)Enums.CartridgeId.K, new InkIdSet("Black",              3)},
                {(int)Enums.CartridgeId.GY,new InkIdSet("Gray",               4)},
                {(int)Enums.CartridgeId.R, new InkIdSet("Red",                5)},
                {(int)Enums.CartridgeId.LM,new InkIdSet("Light Magenta",      6)},
                {(int)Enums.CartridgeId.LC,new InkIdSet("Light Cyan",         7)},
                {(int)Enums.CartridgeId.W, new InkIdSet("White",              8)},
                {(int)Enums.CartridgeId.V, new InkIdSet("Varnish",            9)},
            };

            //
            // Gatewayへのコマンドで使用するインクポジションとAgent側インクID対応定義
            //
            public static readonly Dictionary<int, int> InkStatusIDSet = new Dictionary<int, int>() {
                //                         GW,   Agent, Color Name
                { 12010, -1                           }, //U/C
                { 12006, -1                           }, //N/S
                { 12500, (int)Enums.CartridgeId.C     }, //C
                { 12501, (int)Enums.CartridgeId.M     }, //M
                { 12502, (int)Enums.CartridgeId.Y     }, //Y
                { 12503, (int)Enums.CartridgeId.K     }, //K
                { 12504, (int)Enums.CartridgeId.LC    }, //LC
                { 12505, (int)Enums.CartridgeId.LM    }, //LM
                { 12507, (int)Enums.CartridgeId.GY    }, //GY
                { 12506, (int)Enums.CartridgeId.R     }, //R
                { 12508, (int)Enums.CartridgeId.W     }, //W
                { 12009, -1                           }, //No.Cartridge
                // ２柄目はOriginのint
                { 12510, (int)Enums.CartridgeId.C     }, //C
                { 12511, (int)Enums.CartridgeId.M     }, //M
                { 12512, (int)Enums.CartridgeId.Y     }, //Y
                { 12513, (int)Enums.CartridgeId.K     }, //K
                { 12514, (int)Enums.CartridgeId.LC    }, //LC
                { 12515, (int)Enums.CartridgeId.LM    }, //LM
                { 12517, (int)Enums.CartridgeId.GY    }, //GY
                { 12516, (int)Enums.CartridgeId.R     }, //R
                { 12518, (int)Enums.CartridgeId.W     }, //W
                { 12519, (int)Enums.CartridgeId.V     }, //V
            };

            //
            // Gateway側で使用しているインクと送信側として定義されているインクポジションの対応付け
            //
            public static readonly Dictionary<int, int> GatewayInKIdToAgentInkId = new Dictionary<int, int>() {
                { 0,  (int)Enums.CartridgeId.C     }, //C
                { 1,  (int)Enums.CartridgeId.M     }, //M
                { 2,  (int)Enums.CartridgeId.Y     }, //Y
                { 3,  (int)Enums.CartridgeId.K     }, //K
                { 4,  (int)Enums.CartridgeId.LC    }, //LC
                { 5,  (int)Enums.CartridgeId.LM    }, //LM
                { 6,  (int)Enums.CartridgeId.GY    }, //GY
                { 7,  (int)Enums.CartridgeId.R     }, //R
                { 8,  (int)Enums.CartridgeId.W     }, //W
                { 9,  (int)Enums.CartridgeId.V     }, //V
            };
        }
    }
}
