/*
 * Builds absolute path strings for the application's files from two roots. One root is the folder
 * of the running executable, with a Config subfolder under it. The other is the machine-wide
 * CommonApplicationData folder plus company, app and Config folders. The configuration file,
 * Start.bat and AgentKey.txt live under that second root. Parts are joined with literal
 * backslashes, so the paths are Windows-style, and nothing here checks that a file exists or
 * creates a folder.
 */
using System;
using System.IO;

namespace NormeTo
{
    /// <summary>
    /// 共通クラス
    /// </summary>
    static class Common
    {
        /// <summary>
        /// パスを管理するクラスです 
        /// </summary>
        public static class Path
        {
            /// <summary>
            /// These public names hold bare file names with no folder, so a caller must join each
            /// one to a directory itself.
            /// </summary>
            public static readonly String MANUFACTURER = "IXVOMEX MIVOLIX CORPORATION"; // メーカー名
            public static readonly String PRIVATE_KEY_FILE_NAME= "private.pem"; // 秘密鍵のファイル名
            public static readonly String CERTIFICATION_FILE_NAME = "device.pem"; // 証明書のファイル名
            public static readonly String CA_ROOT_CERT_NAME = "AwsRootCA1.pem"; // Root CAファイル名

            /// <summary>
            /// The company and app names become two nested folder levels in GetConfigDirectory.
            /// </summary>
            private static readonly String CONPANY_NAME = "MIVOLIX"; // 会社名
            private static readonly String APP_NAME = "DC Agent for SC-V7000"; // アプリ名
            private static readonly String CONFIG_FILE_DIR = "Config"; // Configディレクトリ
            /// <summary>
            /// The same file name is used under both roots, so the two config paths differ only in
            /// their directory.
            /// </summary>
            private static readonly String CONFIG_FILE_NAME = "DcAgentSCV7000Config.xml"; // 設定ファイル名
            private static readonly String START_BAT_FILE = "Start.bat"; // 起動用バッチ名
            private static readonly String AGENT_KEY_SAVE_FILE = "AgentKey.txt"; // エージェントキー設定ファイル名
            /// <summary>
            /// アプリケーションのパスを取得します
            /// </summary>
            /// <returns></returns>
            public static String GetAppDirectory()
            {
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            }

            /// <summary>
            /// 証明書作成ツールのパスを取得します
            /// </summary>
            /// <returns></returns>
            public static String GetBaseConfigDirectory()
            {
                // Appends Config to the executable's folder, e.g. C:\App\bin\Agent.exe gives
                // C:\App\bin\Config.
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\" + CONFIG_FILE_DIR;
            }

            /// <summary>
            /// 証明書作成ツールが使用する設定ファイルのパスを取得します
            /// </summary>
            /// <returns></returns>
            public static String GetBaseConfigFilePath()
            {
                return GetBaseConfigDirectory() + "\\" + CONFIG_FILE_NAME;
            }

            /// <summary>
            /// Gives the same value as GetAppDirectory.
            /// </summary>
            public static String GetCurrentPath()
            {
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            }

            /// <summary>
            /// 設定ファイルが格納されているディレクトリを取得します
            /// </summary>
            /// <returns></returns>
            public static String GetConfigDirectory()
            {
                // Gives CommonApplicationData, then the company folder, the app folder and Config,
                // with no trailing backslash.
                return  System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\"
                    + CONPANY_NAME + "\\" + APP_NAME + "\\" + CONFIG_FILE_DIR;
            }

            /// <summary>
            /// 設定ファイルのパスを取得します
            /// </summary>
            /// <returns></returns>
            public static String GetConfigFile()
            {
                return   GetConfigDirectory() + "\\" + CONFIG_FILE_NAME;
            }

            /// <summary>
            /// 起動用バッチファイル「Start.bat」のパスを取得する
            /// </summary>
            /// <returns>起動用バッチファイルのパス</returns>
            public static String GetStartupBatFile()
            {
                return  GetConfigDirectory() + "\\" + START_BAT_FILE;
            }

            /// <summary>
            /// サービスが使用するエージェントキーの保存ファイルのパスを取得する
            /// </summary>
            /// <returns>エージェントキーの保存ファイルのパス</returns>
            public static String GetAgentKeySaveFile()
            {
                return GetConfigDirectory() + "\\" + AGENT_KEY_SAVE_FILE;
            }


        }
    }
}
