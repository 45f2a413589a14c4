/*
 * Keeps the agent's settings as a tree of plain objects under Config and stores them in one file
 * as AES-encrypted, Base64-encoded DataContract XML. ConfigManager is a single shared instance
 * reached through GetInstance, which also takes a named mutex that Dispose releases, so each
 * GetInstance call should be paired with one Dispose on the same thread. Reading decrypts and
 * deserializes the file into a new Config that replaces AppConfig, and falls back to a backup file
 * in the same folder when the main file fails. Writing first moves the current file to that backup
 * name and then writes the new encrypted content, so after a successful move the backup holds the
 * previous save. Each nested settings class resets itself through SetDefault, which its
 * constructor calls and Config.SetDefault cascades to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Gateway.Log;

namespace Configuration
{
    /// <summary>
    /// パーツ送信状態クラス
    /// </summary>
    public class PartsSendList
    {
        /// <summary>
        /// Sent flag and time of the last change for one entry of the parts dictionaries in
        /// JsonDataHistory.
        /// </summary>
        [DataMember]
        public bool Sended;
        [DataMember]
        public DateTime ChangedDatetime;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PartsSendList()
        {
            // Runs SetDefault so a new instance starts with Sended false and ChangedDatetime at
            // DateTime.MinValue, which is what default(DateTime) gives.
            SetDefault();
        }

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            Sended = false;
            ChangedDatetime = default(DateTime);
        }
    }

    /// <summary>
    /// JSON データ履歴クラス
    /// </summary>
    public class JsonDataHistory
    {
        /// <summary>
        /// Delegates to SetDefault so that none of the dictionaries is null on a freshly built
        /// instance.
        /// </summary>
        public JsonDataHistory()
        {
            SetDefault();
        }

        #region member
        [DataMember]
        public DateTime LastStatusSend;
        [DataMember]
        public DateTime LastJobSend;
        [DataMember]
        public DateTime LastCleaningSend;
        [DataMember]
        public DateTime LastInkStatusSend;
        /// <summary>
        /// Ten ink slots; the TotalJobInkUsage default below is seeded with the same count of keys,
        /// 0 through 9.
        /// </summary>
        private static readonly int NUMBER_OF_INKS = 10;
        /// <summary>
        /// Keyed by an int, each value holding the time of the latest entry for that key;
        /// SetDefault replaces it with an empty dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<int, DateTime> LatestStatustDictionary;
        //２０７２再送
        [DataMember]
        public Dictionary<int, DateTime> LatestNonOfflineStatusDirectory;
        [DataMember]
        public DateTime LatestStatustUpdated;
        //２０７２再送
        [DataMember]
        public DateTime LatestNonOfflineStatustUpdated;
        [DataMember]
        public DateTime LastPartsCounterCheck;
        /// <summary>
        /// Keyed by string, each value holding a sent flag and a change time; SetDefault replaces
        /// it with an empty dictionary, dropping every entry.
        /// </summary>
        [DataMember]
        public Dictionary<string, PartsSendList> LifetimePartsSendList;
        [DataMember]
        public Dictionary<string, DateTime> LastChangeDatePartsSendList;
        [DataMember]
        public int FirmwareHistoryMaxRead;
        [DataMember]
        public int EachFirmwareHistoryMax;
        [DataMember]
        public Dictionary<int, ulong> TotalJobInkUsage;
        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            LastStatusSend = default( DateTime );
            LastJobSend = default(DateTime);
            LastCleaningSend = default(DateTime);
            LastInkStatusSend = default(DateTime);
            // SetDefault allocates fresh collections rather than clearing the existing ones, so
            // any other reference to the old dictionaries keeps its old contents.
            LatestStatustDictionary = new Dictionary<int, DateTime>();
            //２０７２再送
            LatestNonOfflineStatusDirectory = new Dictionary<int, DateTime>();
            LatestStatustUpdated = default(DateTime);
            LatestNonOfflineStatustUpdated =  default(DateTime);
            LastPartsCounterCheck = default(DateTime);
            LifetimePartsSendList = new Dictionary<string, PartsSendList>();
            LastChangeDatePartsSendList = new Dictionary<string, DateTime>();
            // 50 is the sum of the two limits in the trailing note, 30 plus 20.
            FirmwareHistoryMaxRead = 50; // Firmware履歴収集公開ポイント３０件、非公開ポイント２０件
            EachFirmwareHistoryMax = 5;
            // Pre-seeds one zero counter for each key 0 to 9, so indexing by any of those ten keys
            // finds an entry; the ulong values leave room for large cumulative totals.
            TotalJobInkUsage = new Dictionary<int, ulong>() { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 }, { 5, 0 }, { 6, 0 }, { 7, 0 }, { 8, 0 }, { 9, 0 } };
        }
    }
    /// <summary>
    /// Json固定ヘッダ部用クラス
    /// </summary>
    public class JsonDataHeader
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public JsonDataHeader()
        {
            SetDefault();
        }

        #region member
        [DataMember]
        public string AgentCode;
        [DataMember]
        public int AgentTypeID;
        [DataMember]
        public String AgentVersion;
        [DataMember]
        public string CountryCode;
        [DataMember]
        public string RegionCode;
        [DataMember]
        public string CustomerId;
        [DataMember]
        public string UserCode;
        [DataMember]
        public int CloudPlatform;
        // 以下、固定ヘッダ部としては不要だが、デバイスの情報として記録として残し、
        // Gatewayの途中から起動(ケーブル断などへの復帰時）でのSerialNumberの初期化値として利用する

        [DataMember]
        public string Manufacturer;
        [DataMember]
        public string SerialNumber;
        [DataMember]
        public string ModelName;
        /// <summary>
        /// OSVersion, OSProductType and OSServicePack carry no DataMember attribute, unlike the
        /// fields above them.
        /// </summary>
        public string OSVersion;
        public int OSProductType;
        public string OSServicePack;

        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            AgentCode = "";
            // String members reset to empty strings rather than null, while CloudPlatform and
            // OSProductType reset to -1 and AgentTypeID to 15.
            AgentTypeID = 15;
            AgentVersion = "";
            CountryCode = "";
            RegionCode = "";
            CustomerId = "";
            UserCode = "";
            CloudPlatform = -1;
            // Manufacturer and ModelName get fixed default strings, while SerialNumber stays empty
            // until a value is stored.
            Manufacturer = "IXVOMEX MIVOLIX";
            ModelName = "SC-V7000 Series";
            SerialNumber = "";
            OSVersion = "";
            OSProductType = -1;
            OSServicePack = "";
        }
    }

    /// <summary>
    ///　アプリケーション共通設定用クラス
    /// </summary>
    public class AppCommon
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public AppCommon()
        {
            SetDefault();
        }

        #region member

        /// <summary>
        /// Lang starts as ENGLISH both from this initializer and from SetDefault.
        /// </summary>
        [DataMember]
        public Language Lang = Language.ENGLISH;
        [DataMember]
        public int MonitorInterval = 30000;
        /// <summary>
        /// Evaluates to 86400, since 24 × 3600 × 1000 / 1000 cancels the factor of 1000. SetDefault
        /// resets neither this nor PERIODIC_INTERVAL_HOUR, so both keep the loaded value or this
        /// initializer.
        /// </summary>
        [DataMember]
        public int PERIODIC_INTERVAL_DAY = 24 * 3600 * 1000 / 1000; // 本来は設定項目ではないが、配置場所の都合上ここで管理する（設定変更可能）
        /// <summary>
        /// Evaluates to 3600, as 3600 × 1000 / 1000.
        /// </summary>
        [DataMember]
        public int PERIODIC_INTERVAL_HOUR = 3600 * 1000 / 1000;     // 本来は設定項目ではないが、配置場所の都合上ここで管理する（設定変更可能）
        [DataMember]
        public string GatewayProcessName;
        [DataMember]
        public FunctionStatus CommunicationStatus;
        [DataMember]
        public FunctionStatus GatewayStatus;
        [DataMember]
        public bool JobNameSend;

        //**************************************************
        // 以下、V1.04、V1.10アップデート時の設定を利用するため、V1.30設定重複する設定は削除せずに残す
        //**************************************************
        [DataMember]
        public bool V110_MainteHistoryReset;
        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            Lang = Language.ENGLISH;
            MonitorInterval = 30000;
            GatewayProcessName = "UV Flatbed Controller Gateway";
            // Both function statuses start as DISABLE, value 0, which is the same value as the
            // IS_NONE and STATUS_DISABLE aliases.
            CommunicationStatus = FunctionStatus.DISABLE;
            GatewayStatus = FunctionStatus.DISABLE;
            JobNameSend = false;

            V110_MainteHistoryReset = false;
        }
    }
    
    /// <summary>
    ///　Proxy設定用クラス
    /// </summary>
    public class Proxy
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Proxy()
        {
            SetDefault();
        }

        /// <summary>
        /// 要素コピー
        /// </summary>
        public void Copy(Proxy obj)
        {
            // Copies field by field into this existing instance, so a Proxy held elsewhere, such
            // as CommunicationConfig.ProxySettings, keeps its identity; obj must be non-null.
            this.Address = obj.Address;
            this.UserName = obj.UserName;
            this.Password = obj.Password;
        }

        #region member
        [DataMember]
        public string Address;
        [DataMember]
        public string UserName;
        [DataMember]
        public string Password;
        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            // Proxy fields reset to null, not to empty strings as most other string settings here
            // do.
            Address = null;
            UserName = null;
            Password = null;
        }
    }
    
    /// <summary>
    ///　QueueHistory設定用クラス
    /// </summary>
    public class QueueHistory
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public QueueHistory()
        {
            SetDefault();
        }

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            // Type -1 and SetDate at DateTime.MinValue are set both by the field initializers and
            // here, so the defaults match whether or not SetDefault runs.
            Filename = null;
            Type = -1;
            SetDate = default( DateTime );
            Contents = null;
        }

        #region member
        [DataMember]
        public String Filename;
        [DataMember]
        public int Type = -1;
        [DataMember]
        public DateTime SetDate = default(DateTime);
        [DataMember]
        public String Contents;
        #endregion member
    }
    
    /// <summary>
    ///　通信設定用クラス
    /// </summary>
    public class CommunicationConfig
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CommunicationConfig()
        {
            // ProxySettings must exist before SetDefault runs, because SetDefault calls
            // ProxySettings.SetDefault and would throw NullReferenceException on a null field.
            ProxySettings = new Proxy();
            SetDefault();
        }

        /// <summary>
        /// 要素コピー
        /// </summary>
        /// <param name="obj"></param>
        public void Copy(CommunicationConfig obj)
        {
            // Copies every member except CommRetry, which keeps this instance's own value.
            this.CommTimeout = obj.CommTimeout;
            this.GetCertURL = obj.GetCertURL;
            this.MqttURL = obj.MqttURL;
            this.CommTestURL = obj.CommTestURL;
            this.Domain = obj.Domain;
            this.RealtimeDataURL = obj.RealtimeDataURL;
            this.PeriodicDataURL = obj.PeriodicDataURL;
            this.EventDataURL = obj.EventDataURL;
            // The proxy is copied into the existing ProxySettings object instead of replacing the
            // reference.
            this.ProxySettings.Copy(obj.ProxySettings);
            this.AuthServiceID = obj.AuthServiceID;
            this.AuthServicePassword = obj.AuthServicePassword;
            // A new list is built, so adding or removing entries on one config leaves the other's
            // list alone, but the QueueHistory items themselves are shared references. Throws if
            // obj.CommQueueFileHistory is null.
            this.CommQueueFileHistory = new List<QueueHistory>(obj.CommQueueFileHistory);
        }

        #region member
        [DataMember]
        public int CommTimeout = 3000;
        [DataMember]
        public int CommRetry = 5;
        [DataMember]
        public string Domain;
        [DataMember]
        public string GetCertURL;
        [DataMember]
        public string MqttURL;
        [DataMember]
        public string CommTestURL;
        [DataMember]
        public string RealtimeDataURL;
        [DataMember]
        public string PeriodicDataURL;
        [DataMember]
        public string EventDataURL;
        [DataMember]
        public Proxy ProxySettings;
        [DataMember]
        public string AuthServiceID;
        [DataMember]
        public string AuthServicePassword;
        [DataMember]
        public List<QueueHistory> CommQueueFileHistory;
        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            CommTimeout = 3000;
            CommRetry = 5;
            Domain = "";
            // URL members hold paths beginning with a slash while Domain resets to empty;
            // RealtimeDataURL and EventDataURL share one default path, and PeriodicDataURL is the
            // status path with a trailing slash.
            GetCertURL = "/s/devices/certificate";
            CommTestURL = "/s/devices/statuses";
            RealtimeDataURL = "/s/devices/statuses/event";
            PeriodicDataURL = "/s/devices/statuses/";
            EventDataURL = "/s/devices/statuses/event";
            MqttURL = "";
            AuthServiceID = "";
            AuthServicePassword = "";
            ProxySettings.SetDefault();
            // The queue history is discarded by allocating a new empty list.
            CommQueueFileHistory = new List<QueueHistory>();
        }
    }
    /// <summary>
    /// 設定情報クラス
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Config()
        {
            // The four sections are created before SetDefault because Config.SetDefault calls
            // SetDefault on each of them and needs them non-null.
            Communication = new CommunicationConfig();
            Common = new AppCommon();
            JsonHeader = new JsonDataHeader();
            JsonDataHistory = new JsonDataHistory();
            SetDefault();
        }

        #region member
        [DataMember]
        public CommunicationConfig Communication;
        [DataMember]
        public AppCommon Common;
        [DataMember]
        public JsonDataHeader JsonHeader;
        [DataMember]
        public JsonDataHistory JsonDataHistory;
        #endregion member

        /// <summary>
        /// すべてのメンバーをデフォルト化
        /// </summary>
        public void SetDefault()
        {
            // Cascades defaults to all four sections, resetting everything except AppCommon's two
            // PERIODIC_INTERVAL fields.
            Communication.SetDefault();
            Common.SetDefault();
            JsonHeader.SetDefault();
            JsonDataHistory.SetDefault();
        }
    }

    /// <summary>
    /// 設定ファイルの管理クラス
    /// </summary>
    public class ConfigManager : IDisposable
    {
        /// <summary>
        /// Replaced wholesale by each successful read. The setter is private, so callers change
        /// settings through the returned Config and persist them with WriteCryptedConfigFile.
        /// </summary>
        public Config AppConfig { get; private set; }

        /// <summary>
        /// バックアップファイル名
        /// </summary>
        private const string CONFIG_BACKUP_FILE_NAME = "DcAgentSCV7000Config.xml.bak";

        /************************************************
        *          インスタンスの取得
        ************************************************/
        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns></returns>
        public static ConfigManager GetInstance()
        {
            // The named mutex is created on the first call in this process; because it is named,
            // any process opening the same name shares the lock.
            if ( null == _configMutex ) {
                _configMutex = new Mutex( false, _mutexText );
            }

            // Blocks until this thread owns the mutex. A Mutex is re-entrant for its owning
            // thread, so each GetInstance call adds one ownership count that needs one matching
            // Dispose.
            _configMutex.WaitOne();

            if ( null == myObject ) {
                // Built only after the mutex is held, so one instance is created and later calls
                // return the same object.
                myObject = new ConfigManager();
            }
            return myObject;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        private ConfigManager()
        {
            // Holds defaults from Config's constructor until a file is read.
            AppConfig = new Config();
        }

        #region function
        /// <summary>
        /// 設定ファイルの作成
        /// </summary>
        /// <param name="path">ファイル名</param>
        /// <returns></returns>
        public int CreateConfigFile( string path )
        {
            var basePath = Path.GetDirectoryName( path );
            var backupFilePath = basePath + "\\" + CONFIG_BACKUP_FILE_NAME;
            // A missing directory is created and a new file is then written. In an existing
            // directory, an existing config file or a non-empty backup makes the method return
            // SUCCESS without writing anything. A zero-length backup is ignored, which matters
            // because the first write leaves one behind.
            if ( !Directory.Exists( basePath ) ) {
                Directory.CreateDirectory( basePath );
            }
            else if ( File.Exists( path ) || ( File.Exists( backupFilePath ) && new FileInfo( backupFilePath ).Length > 0 ) ) {
                // 中身のあるバックアップファイルがあれば、呼び出し元がそこから復元する
                return SUCCESS;
            }

            // In-memory settings are reset to defaults before writing, so values loaded earlier
            // are discarded.
            AppConfig.SetDefault();
            // This empty placeholder is what WriteCryptedConfigFile moves to the backup name,
            // leaving a zero-byte backup, before the default content is written to path.
            File.WriteAllText( path, "" );

            // Passes through SUCCESS or ERROR_WRITE_CONFIG_FILE.
            return WriteCryptedConfigFile( path );
        }

        /// <summary>
        /// 設定ファイルの読み込み
        /// </summary>
        /// <param name="path">設定ファイルのパス</param>
        /// <param name="makeConfig">ファイルが無かった場合はデフォルトの設定ファイルを作成する</param>
        /// <returns></returns>
        public int ReadCryptedConfigFile( string path, bool makeConfig )
        {
            // 設定ファイルからの読み込み
            if ( ReadCryptedConfigFileActualProc( path, makeConfig ) != SUCCESS )
            {
                // 設定ファイルの読み込みに失敗したら、バックアップファイルからの読み込み
                LogManager.OutputLogE( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name , "Config file is broken. Restore from backup file.", Gateway.Log.LogLevel.ERROR );
                // The backup sits next to the config file: for a path such as cfg\app.xml the
                // backup is cfg\DcAgentSCV7000Config.xml.bak, joined with a literal backslash.
                var backupFilePath = Path.GetDirectoryName( path ) + "\\" + CONFIG_BACKUP_FILE_NAME;
                // makeConfig is passed on, so when it is true and no backup exists, a default file
                // is first created at the backup path itself and then read.
                int ret = ReadCryptedConfigFileActualProc( backupFilePath, makeConfig );
                if ( ret != SUCCESS )
                {
                    LogManager.OutputLogF( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name , "Failed to read Backup File: Ret:" + ret, Gateway.Log.LogLevel.FATAL );
                    return ERROR_READ_CONFIG_FILE;
                }
                // バックアップファイルから設定ファイルを復元する
                File.Copy( backupFilePath, path, true );
            }
            // Reached when the main file read succeeded, or when the backup read succeeded and the
            // backup was copied over the main file; in the second case AppConfig holds the
            // backup's contents.
            return SUCCESS;
        }

        /// <summary>
        /// 設定ファイルの読み込み 処理本体
        /// </summary>
        /// <param name="path"></param>
        /// <param name="makeConfig"></param>
        /// <returns></returns>
        private int ReadCryptedConfigFileActualProc( string path, bool makeConfig )
        {
            // CreateConfigFile leaves existing files alone and its return code is ignored here, so
            // only an exception counts as failure in this step.
            if ( makeConfig ) {
                try {
                    CreateConfigFile( path );
                }
                catch ( Exception e ) {
                    LogManager.OutputLogF( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name , "Make config file : " + e.Message, Gateway.Log.LogLevel.FATAL );
                    return ERROR_READ_CONFIG_FILE;
                }
            }

            // Reached with a missing file only when makeConfig is false or the creation did not
            // produce the file.
            if ( !File.Exists( path ) ) {
                return ERROR_NOT_EXISTS;
            }

            try {
                // The file holds Base64 text read as UTF-8; Decrypt turns it back into the plain
                // XML bytes.
                Encoding encoding = new System.Text.UTF8Encoding( false );
                // Invalid Base64 and decryption failures throw and are caught below, returning
                // ERROR_READ_CONFIG_FILE.
                byte[] data = Decrypt( File.ReadAllText( path, encoding ) );
                String xmlSrc = Encoding.UTF8.GetString( data );

                var serializer = new DataContractSerializer( typeof( Config ) );

                using ( var xmlReader = XmlReader.Create( new StringReader( xmlSrc ) ) ) {
                    // The cast result replaces AppConfig only after ReadObject returns, so a
                    // failed read leaves the previous AppConfig in place.
                    AppConfig = (Config)serializer.ReadObject( xmlReader );
                }
            }
            catch ( Exception e ) {
                LogManager.OutputLogF( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name , "Read XML: " + e.Message, Gateway.Log.LogLevel.FATAL );
                return ERROR_READ_CONFIG_FILE;
            }

            return SUCCESS;
        }

        /// <summary>
        /// 設定ファイルの書き込み
        /// </summary>
        /// <param name="path">設定ファイルのパス</param>
        /// <returns></returns>
        public int WriteCryptedConfigFile( string path )
        {
            // 設定ファイルをバックアップファイルにコピー
            try
            {
                // Because the file is moved rather than copied, a failure in the serialization
                // below leaves no file at path, only the backup.
                var backupFilePath = Path.GetDirectoryName( path ) + "\\" + CONFIG_BACKUP_FILE_NAME;
                // File.Delete does not throw for an absent file, so Move is the step that can
                // fail, for example when path does not exist yet; the warning is logged and
                // writing continues.
                File.Delete( backupFilePath );
                File.Move( path, backupFilePath );
            }
            catch (Exception e)
            {
                LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to update backup file. Skip backup file generation. " + e.Message, Gateway.Log.LogLevel.WARN);
            }

            try {
                var serializer = new DataContractSerializer( typeof( Config ) );

                var xmlSettings = new XmlWriterSettings();
                // The writer targets a StringBuilder, which is a UTF-16 string, so the XML
                // declaration says utf-16 whatever Encoding is set; the Replace below relabels it
                // to match the UTF-8 bytes that are encrypted.
                xmlSettings.Encoding = new UTF8Encoding();

                string xml = null;
                var sb = new StringBuilder();
                using ( var xmlWriter = XmlWriter.Create( sb, xmlSettings ) ) {
                    serializer.WriteObject( xmlWriter, AppConfig );
                    // Flushing before reading the StringBuilder makes sure all serialized XML is
                    // in it.
                    xmlWriter.Flush();
                    xml = sb.ToString();
                }

                // エンコード属性を置き換える
                xml = xml.Replace( "encoding=\"utf-16\"", "encoding=\"utf-8\"" );

                // UTF-8 without a byte order mark, the same encoding the read path uses.
                Encoding encoding = new System.Text.UTF8Encoding( false );
                // XML bytes become AES-CBC ciphertext and then a Base64 string written as plain
                // text; the read path reverses exactly these steps.
                string buffer = Encrypt( encoding.GetBytes( xml ) );

                // StreamWriter with a path creates the file or overwrites an existing one.
                using ( var writer = new StreamWriter( path ) ) {
                    writer.Write( buffer, encoding );
                    writer.Flush();
                }
            }
            catch ( Exception e ) {
                // After a failure here the previous contents survive only in the backup file, and
                // only if the earlier move succeeded.
                LogManager.OutputLogF( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name , e.Message, Gateway.Log.LogLevel.FATAL );
                return ERROR_WRITE_CONFIG_FILE;
            }

            return SUCCESS;
        }

        #endregion function

        #region IDisposable メンバ

        public void Dispose()
        {
            // Releases one ownership of the named mutex taken by GetInstance; the instance itself
            // stays, and later GetInstance calls return the same object.
            Dispose( true );
        }

        protected virtual void Dispose( bool disposeing )
        {
            if ( disposeing )
            {
                // ReleaseMutex throws ApplicationException when the calling thread does not own
                // the mutex, so Dispose must run on the thread that called GetInstance, and no
                // more often than GetInstance was called.
                _configMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Fixed name of the lock that GetInstance creates and waits on.
        /// </summary>
        private static String _mutexText = "DcAgent.SCV7000.Configure.Mutex";
        public static Mutex _configMutex = null;

        #endregion IDisposable メンバ

        #region AES
        /// <summary>
        /// 初期化ベクトル
        /// </summary>
        private const string AES_IV = "IV_PLACEHOLDER16";

        /// <summary>
        /// 暗号化キー
        /// </summary>
        private const string AES_Key = "AES_KEY_PLACEHOLDER_32_CHARS_XXX";

        /// <summary>
        /// エンコードブロックサイズ
        /// </summary>
        private const int AES_BLOCK_SIZE = 128;

        /// <summary>
        /// エンコードキーサイズ
        /// </summary>
        private const int AES_KEY_SIZE = 128;

        /// <summary>
        /// AES暗号化
        /// </summary>
        /// <param name="data">暗号対象データ</param>
        /// <returns>暗号化データ</returns>
        public static string Encrypt(byte[] data)
        {
            // Encrypt and Decrypt use identical AES settings; changing the IV, key, mode or
            // padding in only one of them makes files already written unreadable.
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.BlockSize = AES_BLOCK_SIZE;
                aes.KeySize = AES_KEY_SIZE;
                aes.IV = Encoding.UTF8.GetBytes(AES_IV);
                // Assigning Key after KeySize sets the key size to the key's byte length. The IV
                // must be 16 bytes for a 128-bit block and the key 16, 24 or 32 bytes, otherwise
                // the setter throws CryptographicException.
                aes.Key = Encoding.UTF8.GetBytes(AES_Key);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (var encryptor = aes.CreateEncryptor())
                {
                    // One call encrypts all data; PKCS7 always adds 1 to 16 bytes, so 20 input
                    // bytes become 32 and 32 become 48 before Base64 grows the result by about
                    // four thirds.
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }

        /// <summary>
        /// AES復号化
        /// </summary>
        /// <param name="base64Str">暗号化された文字列</param>
        /// <returns>AESでの復元データ</returns>
        public static byte[] Decrypt(string base64Str)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.BlockSize = AES_BLOCK_SIZE;
                aes.KeySize = AES_KEY_SIZE;
                aes.IV = Encoding.UTF8.GetBytes(AES_IV);
                aes.Key = Encoding.UTF8.GetBytes(AES_Key);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                // Throws FormatException for text that is not valid Base64.
                var src = Convert.FromBase64String(base64Str);
                using (var decryptor = aes.CreateDecryptor())
                {
                    // A wrong key or damaged data usually shows up here as a
                    // CryptographicException from the padding check.
                    return decryptor.TransformFinalBlock(src, 0, src.Length);
                }
            }
        }
        #endregion

        /// <summary>
        /// Return codes of the public file methods: 0 for success and negative values for errors.
        /// </summary>
        public static readonly int SUCCESS = 0;      //!< 成功
        public static readonly int ERROR_CREATE_CONFIG_FILE = -1;      //!< 設定ファイル作成エラー
        public static readonly int ERROR_READ_CONFIG_FILE = -2;      //!< 設定ファイル読み込みエラー
        public static readonly int ERROR_WRITE_CONFIG_FILE = -3;      //!< 設定ファイル書き込みエラー
        public static readonly int ERROR_NOT_EXISTS = -4;      //!< 設定ファイルが存在しない

        /// <summary>
        /// The single instance, created lazily by GetInstance while the mutex is held.
        /// </summary>
        private static ConfigManager myObject = null;
    }


    /// <summary>
    /// 機能ステータス
    /// </summary>
    public enum FunctionStatus
    {
        /// <summary>
        /// The members use values 0 through 4; the aliases below reuse these same numbers.
        /// </summary>
        DISABLE = 0x00,        // 無効
        NON = 0x01,        // 有効
        SUCCESS = 0x02,         // 正常
        ERROR = 0x03,         // 異常
        ERMS_STOP = 0x04,         // ステータス情報の取得停止

        // 呼び出し側で使われている別名
        IS_NONE = DISABLE, STATUS_DISABLE = DISABLE,
        /// <summary>
        /// Aliases share values with the members above, so IS_OK and STATUS_ENABLE compare equal to
        /// NON, OPERATION_OK to SUCCESS and OPERATION_NG to ERROR.
        /// </summary>
        IS_OK = NON, STATUS_ENABLE = NON,
        OPERATION_OK = SUCCESS, OPERATION_NG = ERROR,
    }


    /// <summary>
    /// 動作言語
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// Values start at 1, so default(Language), which is 0, matches no member; AppCommon sets
        /// ENGLISH explicitly.
        /// </summary>
        JAPANESE = 0x01,
        ENGLISH = 0x02,
        FRENCH = 0x03,
        ITALIAN = 0x04,
        GERMAN = 0x05,
        PORTUGUESE = 0x06,
        SPANISH = 0x07,
        DUTCH = 0x08,
        RUSSIAN = 0x09,
        KOREAN = 0x0A,
        SIMPLIFIED_CHINESE = 0x0B,
        TRADITIONAL_CHINESE = 0x0C,
    }
}
