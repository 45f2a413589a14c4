/*
 * Collects data to send from the Gateway database and decides whether it can be sent. GetUpdatedDB
 * drives each poll: it checks that a Gateway process is running, creates the Connector through
 * Init on first use, copies last-sent times from ConfigManager into _sendDataTableMap, and turns
 * the requested DataType bits into SelectCondition filters. It then reads the tables and the
 * latest status rows, and checks printer registration and offline flags. UpdateDataTableMap must
 * run before MakeDBReadCondition so the filters use current times. The result is one of the static
 * int codes, and the out data stays filled even when a step after SelectAll fails.
 */
using System;
using System.Collections.Generic;
using Gateway.DB;
using Gateway.Log;
using System.Diagnostics;
using System.Reflection;

using Configuration;
using System.Windows.Input;

namespace PCAgentForSCV7000
{
    class StatusMonitor
    {

        public static readonly string DB_DIR_PATH = "MIVOLIX\\UV Flatbed Controller Gateway\\";
        /// <summary>
        /// CheckPrinterIsRegistered looks up these keys with FindValue on the first
        /// device_specific_data row; all three must be present and non-empty.
        /// </summary>
        public static readonly string DB_KEY_SERIAL_NUMBER = "SERIAL_NUMBER";
        public static readonly string DB_KEY_MODEL_NAME = "MODEL_NAME";
        public static readonly string DB_KEY_MANUFACTURER = "MANUFACTURER";

        /// <summary>
        /// オフライン判定定義
        /// </summary>
        public static readonly int OFFLINE_AUTO = -99999;

        //
        // 戻り値
        //
        public static readonly int SUCCESS_NO_UPDATE = 1;           // 正常終了（更新なし、送信不要）
        /// <summary>
        /// The success codes are 0 and 1, and every error code is negative. GetUpdatedDB returns
        /// only SUCCESS, SUCCESS_NO_UPDATE, ERROR_GATEWAY_NOT_START, ERROR_GATEWAY_INVALID or
        /// ERROR_GATEWAY_NO_PRINTER; Init returns SUCCESS or ERROR_INIT.
        /// </summary>
        public static readonly int SUCCESS = 0;                     // 正常終了
        public static readonly int ERROR_PARAM = -1;                // パラメータエラー
        public static readonly int ERROR_SEND_DATA = -2;            // リモートコンソール送信失敗
        public static readonly int ERROR_STOP_PROCESS = -3;         // プロセス停止失敗
        public static readonly int ERROR_FATAL = -9;                // 回復不能なエラー
        public static readonly int ERROR_INIT = -10;                // 初期化失敗
        public static readonly int ERROR_GATEWAY_INVALID = -11;     // データベース使用不可
        public static readonly int ERROR_GATEWAY_NOT_START = -12;   // Gateway起動失敗かオフライン
        public static readonly int ERROR_GATEWAY_NO_PRINTER = -13;  // プリンタ未接続
        public static readonly int ERROR_GATEWAY_PROCESS_IS_NOTHING = -14; //gatewayが起動していない

        /// <summary>
        /// Set only after Init succeeds. While it is false, GetUpdatedDB calls Init again on its
        /// next poll, so a failed connection is retried rather than remembered.
        /// </summary>
        private bool _gatewayInit;
        /// <summary>
        /// Null until Init succeeds and reset to null when Init fails. GetUpdatedDB reaches
        /// SelectAll only after a successful Init, so the field is set there.
        /// </summary>
        private Connector _gatewayDbConnecter;
        private List<int> _offlineDifinition;
        /// <summary>
        /// For each send type, the tables to read and a lower bound for their updated column. A
        /// time becomes an updated &gt; time filter, and null reads the table with no time filter.
        /// DateTime(0) starts a bound at the earliest time, so every row passes until
        /// UpdateDataTableMap replaces it; entries it does not touch, such as job_total_ink_usage,
        /// keep DateTime(0).
        /// </summary>
        private Dictionary<DataType, Dictionary<GatewayTable, DateTime?>> _sendDataTableMap = new Dictionary<DataType, Dictionary<GatewayTable, DateTime?>> {
            { 
                DataType.NON_PERIODIC, new Dictionary<GatewayTable, DateTime?> {
                    { GatewayTable.status_info,                 new DateTime(0) },
                    { GatewayTable.head_cleaning_info,          new DateTime(0) },
                    { GatewayTable.job_info,                    new DateTime(0) },
                    { GatewayTable.job_total_ink_usage,         new DateTime(0) },
                    { GatewayTable.job_ink_usage,               new DateTime(0) },
                    { GatewayTable.usage_info,                  null },
                    { GatewayTable.total_flushing_consumption,  null },
                    { GatewayTable.job_group,                   null },
                    { GatewayTable.temperature_history,         null },
                    { GatewayTable.spare_parts_info,            null },
                    { GatewayTable.total_ink_consumption,       null }
                } 
            },
            { 
                DataType.PERIODIC_HOUR, new Dictionary<GatewayTable, DateTime?> {
                    { GatewayTable.total_ink_consumption,       null },
                    { GatewayTable.temperature_history,         null }
                } 
            },
            { 
                DataType.PERIODIC_DAY, new Dictionary<GatewayTable, DateTime?> {
                    { GatewayTable.total_ink_consumption,       null },
                    { GatewayTable.maintenance_info,            null },
                    { GatewayTable.firmware_update_info,        new DateTime(0) },
                    { GatewayTable.usage_info,                  null },
                    { GatewayTable.ink_color,                   null },
                    { GatewayTable.status_info,                 new DateTime(0) },
                    { GatewayTable.spare_parts_info,            null }
                } 
            },
            { 
                DataType.REAL_TIME, new Dictionary<GatewayTable, DateTime?> {
                    { GatewayTable.status_info,                 new DateTime(0) },
                    { GatewayTable.temperature_history,         null },
                    { GatewayTable.total_ink_consumption,       null },
                    { GatewayTable.maintenance_info,            null },
                    { GatewayTable.firmware_update_info,        new DateTime(0) },
                    { GatewayTable.usage_info,                  null },
                    { GatewayTable.ink_color,                   null },
                    { GatewayTable.spare_parts_info,            null }
                } 
            },
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StatusMonitor()
        {
            // No connection is opened here; _gatewayInit stays false, so the first GetUpdatedDB
            // call runs Init.
            this._gatewayDbConnecter = null;
        }

        /// <summary>
        /// gatewayDBのConnector初期化
        /// </summary>
        /// <returns>SUCCESS:正常 / ERROR_INIT:通信異常によるエラー</returns>
        public int Init()
        {
            // Each call builds a new Connector, replacing any earlier one held in the field.
            _gatewayDbConnecter = new Connector();

            int ret = _gatewayDbConnecter.Init("admin", "", null, false);
            if (ret != Connector.SUCCESS)
            {
                LogManager.OutputLogF(
                    GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Failed to access gateway DB. Error Code(" + ret + ")",
                    LogLevel.ERROR);

                // Dropping the failed Connector and leaving _gatewayInit false lets the next
                // GetUpdatedDB try again from scratch.
                _gatewayDbConnecter = null;

                return ERROR_INIT;
            }

            _gatewayInit = true;

            return SUCCESS;
        }

        // 更新データ（Gateway DB）取得
        //
        // 戻り値
        //	SUCCESS_NO_UPDATE  データ更新なし
        //	ERROR_GATEWAY_INVALID		gatewayDB読み込めないエラー
        //	ERROR_GATEWAY_NOT_START　     Gateway プロセス起動できないエラー
        //	ERROR_GATEWAY_NO_PRINTER   プリンタ未接続
        //
        /// <summary>
        /// gatewayから取得したデータをdata引数に返します
        /// </summary>
        /// <param name="data">gatewayから取得したデータ</param>
        /// <returns>SUCCESS_NO_UPDATE  データ更新なし
        ///SUCCESS 正常終了
        ///ERROR_GATEWAY_INVALID データベース使用不可
        ///ERROR_GATEWAY_NOT_START Gateway起動失敗かオフライン
        ///ERROR_GATEWAY_NO_PRINTER プリンタ未接続</returns>
        public int GetUpdatedDB(DataType collectType, out Dictionary<GatewayTable, object[]> data)
        {
            // Set first so that every early return before SelectAll hands the caller null.
            data = null;
            // The process check runs on every poll, before any database access, so a stopped
            // Gateway is reported as ERROR_GATEWAY_NOT_START without touching the connector.
            if (!CheckGatewayProccess())
            {
                LogManager.OutputLogW(
                    GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Gateway process is nothing(Offline).",
                    LogLevel.ERROR);
                
                return ERROR_GATEWAY_NOT_START;
            }

            if (!_gatewayInit)
            {
                // A failed Init is reported to the caller as ERROR_GATEWAY_NOT_START, not
                // ERROR_INIT.
                if (Init() != SUCCESS)
                {
                    LogManager.OutputLogW(
                        GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Failed to Init().",
                        LogLevel.ERROR);

                    return ERROR_GATEWAY_NOT_START;
                }
                _gatewayInit = true;
            }

            // Must come before MakeDBReadCondition: it copies the last-sent times from config into
            // _sendDataTableMap, which the filters are built from.
            UpdateDataTableMap();

            List<SelectCondition> condition =  MakeDBReadCondition(collectType);

            // On success, data holds one entry per condition keyed by table, device_specific_data
            // included.
            int ret = _gatewayDbConnecter.SelectAll(condition.ToArray(), out data);
            if (ret != Connector.SUCCESS)
            {
                LogManager.OutputLogE(
                    GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Failed to get Data(" + ret + ")",
                    LogLevel.ERROR);

                return ERROR_GATEWAY_INVALID;
            }

            List<Dictionary<string, string>> statusValue;
            // These rows feed CheckOffline below. A failure here returns ERROR_GATEWAY_INVALID
            // even though data has already been filled.
            ret = _gatewayDbConnecter.SelectLatestStatus(out statusValue);
            if (ret != Connector.SUCCESS)
            {
                LogManager.OutputLogE(
                    GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Failed to get lates status(" + ret + ")",
                    LogLevel.ERROR);

                return ERROR_GATEWAY_INVALID;
            }
                       

            // device_specific_data is always the first condition, so its key is expected here. An empty array
            // means no asset row exists yet, which counts as nothing to send and skips the
            // registration and offline checks.
            if (data[GatewayTable.device_specific_data].Length == 0)
            {
                return SUCCESS_NO_UPDATE;
            }

            // お客様登録
            DBDataFormatDeviceSpecific assets = (DBDataFormatDeviceSpecific)data[GatewayTable.device_specific_data][0];
            // Only the first device_specific_data row is checked for registration.
            if (!CheckPrinterIsRegistered(assets))
            {
                // Registration fails when the row lacks any of the three asset values or when its
                // serial number differs from the one stored in config.
                return ERROR_GATEWAY_NO_PRINTER;
            }

            // オフライン判定
            string status = "nothing";
            // The offline check comes after registration, so an unregistered printer is reported
            // as ERROR_GATEWAY_NO_PRINTER even if it is also offline.
            if (CheckOffline(statusValue, out status))
            {
                LogManager.OutputLogW(
                    GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                    "Gatway is offline.(" + status + ")",
                    LogLevel.ERROR);

                return ERROR_GATEWAY_NOT_START;
            }
            
            // SUCCESS does not mean the other tables returned rows; only an empty
            // device_specific_data result gives SUCCESS_NO_UPDATE.
            return SUCCESS;
        }

        /// <summary>
        /// 稼働状態チェック
        /// </summary>
        /// <returns>true : 既に稼動中
        /// false : 稼働していない</returns>
        public bool CheckGatewayProccess()
        {
            // A process matches when its name contains the configured GatewayProcessName as an
            // ordinal, case-sensitive substring and its main module's file version CompanyName
            // equals Common.Path.MANUFACTURER exactly.
            foreach (Process gatewayProcess in Process.GetProcesses())
            {
                // gatewayプロセス名が含まれるかチェック
                try
                {
                    // ConfigManager is taken and disposed once for each process in the list,
                    // inside the try, so a failure to read config for one process is swallowed
                    // just like an access error.
                    using (ConfigManager configMgr = ConfigManager.GetInstance())
                    {
                        if (gatewayProcess.ProcessName.Contains(configMgr.AppConfig.Common.GatewayProcessName)
                            && FileVersionInfo.GetVersionInfo(gatewayProcess.MainModule.FileName).CompanyName == Common.Path.MANUFACTURER)
                        {
                            return true;
                        }
                    }
                }
#pragma warning disable 0168
                catch (Exception)//権限外のアプリはスルー(gatewayのプロック名は調べる必要がない)
#pragma warning restore 0168
                {
                     //アクセス権外のプロセスなのでgatewayのプロセスでは絶対ないのでスルー
                }
                finally
                {
                    // Runs for every process examined, including the matching one, because finally
                    // executes before the return.
                    gatewayProcess.Dispose();
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the last-sent times held in config into _sendDataTableMap, so the next
        /// MakeDBReadCondition filters out rows that were already sent.
        /// </summary>
        private void UpdateDataTableMap()
        {
            DateTime lastCleaningSend = new DateTime(0);
            DateTime lastFirmwareSend = new DateTime(0);
            DateTime lastInkStatusSend = new DateTime(0);
            DateTime lastJobSend = new DateTime(0);
            DateTime lastStatusSend = new DateTime(0);

            using (ConfigManager configMgr = ConfigManager.GetInstance())
            {
                lastCleaningSend = configMgr.AppConfig.JsonDataHistory.LastCleaningSend;
                lastInkStatusSend = configMgr.AppConfig.JsonDataHistory.LastInkStatusSend;
                lastJobSend = configMgr.AppConfig.JsonDataHistory.LastJobSend;
                lastStatusSend = configMgr.AppConfig.JsonDataHistory.LastStatusSend;
            }

            this._sendDataTableMap[DataType.NON_PERIODIC][GatewayTable.status_info] = lastStatusSend;
            this._sendDataTableMap[DataType.NON_PERIODIC][GatewayTable.head_cleaning_info] = lastCleaningSend;
            // job_info and job_ink_usage share LastJobSend, so both tables are read from the same
            // point.
            this._sendDataTableMap[DataType.NON_PERIODIC][GatewayTable.job_info] = lastJobSend;
            this._sendDataTableMap[DataType.NON_PERIODIC][GatewayTable.job_ink_usage] = lastJobSend;
            // The time stored for firmware_update_info does not reach the query, because
            // MakeDBReadCondition reads that table by a row count taken from config.
            this._sendDataTableMap[DataType.PERIODIC_DAY][GatewayTable.firmware_update_info] = lastFirmwareSend;
            // For the daily send, status_info is bounded by LastInkStatusSend rather than
            // LastStatusSend.
            this._sendDataTableMap[DataType.PERIODIC_DAY][GatewayTable.status_info] = lastInkStatusSend;
            
            this._sendDataTableMap[DataType.REAL_TIME][GatewayTable.firmware_update_info] = lastFirmwareSend;

            // Real-time status_info takes the earlier of the two status times, so rows newer than
            // either one are read. For example, with LastStatusSend at 10:00 and LastInkStatusSend
            // at 09:00, the bound is 09:00.
            var lastStatusUpdate = lastInkStatusSend;
            if (lastStatusSend < lastInkStatusSend)
            {
                lastStatusUpdate = lastStatusSend;
            }
            this._sendDataTableMap[DataType.REAL_TIME][GatewayTable.status_info] = lastStatusUpdate;
        }

        /// <summary>
        /// Merges the per-type table maps for each requested bit, in the order NON_PERIODIC,
        /// PERIODIC_HOUR, PERIODIC_DAY, REAL_TIME, and turns the result into SelectConditions.
        /// </summary>
        private List<SelectCondition> MakeDBReadCondition(DataType collectType)
        {
            // If no handled bit is set, for example HEADER or APP_START alone, this map stays
            // empty and only device_specific_data is read.
            Dictionary<GatewayTable, DateTime?> tableMap = new Dictionary<GatewayTable, DateTime?>();

            // 単発送信
            if ((collectType & DataType.NON_PERIODIC) == DataType.NON_PERIODIC)
            {
                // A copy, so the merging below never changes _sendDataTableMap itself.
                tableMap = new Dictionary<GatewayTable, DateTime?>(this._sendDataTableMap[DataType.NON_PERIODIC]);
            }

            // 時間単位送信
            if ((collectType & DataType.PERIODIC_HOUR) == DataType.PERIODIC_HOUR)
            {
                foreach (KeyValuePair<GatewayTable, DateTime?> tablePair in this._sendDataTableMap[DataType.PERIODIC_HOUR])
                {
                    if (tableMap.ContainsKey(tablePair.Key))
                    {
                        // When a table appears under several requested types, the earlier bound
                        // wins so the read covers both; with PERIODIC_DAY and REAL_TIME,
                        // status_info takes the earlier of their two times. A null bound already
                        // in the map stays null, and a null from this type does not replace an
                        // existing time.
                        if (tableMap[tablePair.Key] != null && tablePair.Value != null && tableMap[tablePair.Key] > tablePair.Value)
                        {
                            tableMap[tablePair.Key] = tablePair.Value;
                        }
                    }
                    else
                    {
                        tableMap.Add(tablePair.Key, tablePair.Value);
                    }
                }
            }

            // 日単位送信
            if ((collectType & DataType.PERIODIC_DAY) == DataType.PERIODIC_DAY)
            {
                foreach (KeyValuePair<GatewayTable, DateTime?> tablePair in this._sendDataTableMap[DataType.PERIODIC_DAY])
                {
                    if (tableMap.ContainsKey(tablePair.Key))
                    {
                        if (tableMap[tablePair.Key] != null &&  tablePair.Value != null && tableMap[tablePair.Key] > tablePair.Value)
                        {
                            tableMap[tablePair.Key] = tablePair.Value;
                        }
                    }
                    else
                    {
                        tableMap.Add(tablePair.Key, tablePair.Value);
                    }
                }
            }

            // リアルタイム送信
            if ((collectType & DataType.REAL_TIME) == DataType.REAL_TIME)
            {
                foreach (KeyValuePair<GatewayTable, DateTime?> tablePair in this._sendDataTableMap[DataType.REAL_TIME])
                {
                    if (tableMap.ContainsKey(tablePair.Key))
                    {
                        if (tableMap[tablePair.Key] != null && tablePair.Value != null && tableMap[tablePair.Key] > tablePair.Value)
                        {
                            tableMap[tablePair.Key] = tablePair.Value;
                        }
                    }
                    else
                    {
                        tableMap.Add(tablePair.Key, tablePair.Value);
                    }
                }
            }

            // device_specific_data is always read first with no row limit and no filter; GetUpdatedDB relies
            // on its presence.
            var condition = new List<SelectCondition> { 
                new SelectCondition(GatewayTable.device_specific_data, 0, null) 
            };

            // The dictionary's enumeration order decides the order of the remaining conditions;
            // only device_specific_data has a fixed first place.
            foreach (KeyValuePair<GatewayTable, DateTime?> tablePair in tableMap)
            {
                switch (tablePair.Key)
                {
                    case GatewayTable.firmware_update_info:
                        
                        // 1 is only the start value; the configured FirmwareHistoryMaxRead
                        // replaces it.
                        int maxReadHistory = 1;
                        using (ConfigManager configMgr = ConfigManager.GetInstance())
                        {
                            maxReadHistory = configMgr.AppConfig.JsonDataHistory.FirmwareHistoryMaxRead;
                        }
                        condition.Add(new SelectCondition(tablePair.Key, maxReadHistory, ""));
                        break;

                    // temperature_history and firmware_update_info ignore their time bound and are
                    // read by row count with an empty condition string.
                    case GatewayTable.temperature_history:
                        condition.Add(new SelectCondition(tablePair.Key, 1, "")); // 常に１件のみ処理
                        break;

                    default:
                        string dateCondition = null;
                        if (tablePair.Value != null)
                        {
                            // Builds the SQL fragment from the time text in yyyy/MM/dd HH:mm:ss
                            // form; seconds are the finest unit, so sub-second parts of the stored
                            // time are dropped.
                            dateCondition = "where updated > '" + tablePair.Value?.ToString("yyyy/MM/dd HH:mm:ss") + "'";
                        }
                        
                        // 0 is passed as the row count, the same value device_specific_data uses.
                        condition.Add(new SelectCondition(tablePair.Key, 0, dateCondition));
                        break;
                }
            }

            return condition;
        }

        /// <summary>
        /// Checks the first device_specific_data row against the identity stored in config, and
        /// registers it the first time it is seen.
        /// </summary>
        bool CheckPrinterIsRegistered(DBDataFormatDeviceSpecific data)
        {
            if (data == null)
            {
                return false;
            }

            // アセットデータ読み込み
            string serialNo = null;
            // A false result from FindValue rejects the row; an empty value that is found is
            // rejected by the IsNullOrEmpty check below.
            if (!data.FindValue(DB_KEY_SERIAL_NUMBER, ref serialNo))
            {
                return false;
            }

            string modelName = null;
            if (!data.FindValue(DB_KEY_MODEL_NAME, ref modelName))
            {
                return false;
            }

            string manufacturer = null;
            if (!data.FindValue(DB_KEY_MANUFACTURER, ref manufacturer))
            {
                return false;
            }

            if (string.IsNullOrEmpty(serialNo)
             || string.IsNullOrEmpty(modelName)
             || string.IsNullOrEmpty(manufacturer))
            {
                return false;
            }

            // シリアル番号チェック
            using (ConfigManager configMgr = ConfigManager.GetInstance())
            {
                // If any of the three stored header values is empty, all three are overwritten
                // from the database, the encrypted config file is rewritten, and the printer
                // counts as registered.
                if (string.IsNullOrEmpty(configMgr.AppConfig.JsonHeader.SerialNumber)
                    || string.IsNullOrEmpty(configMgr.AppConfig.JsonHeader.ModelName)
                    || string.IsNullOrEmpty(configMgr.AppConfig.JsonHeader.Manufacturer))
                {
                    configMgr.AppConfig.JsonHeader.SerialNumber = serialNo;
                    configMgr.AppConfig.JsonHeader.ModelName = modelName;
                    configMgr.AppConfig.JsonHeader.Manufacturer = manufacturer;
                    configMgr.WriteCryptedConfigFile(Common.Path.GetConfigFile());
                }
                else if (serialNo != configMgr.AppConfig.JsonHeader.SerialNumber)
                {
                    // Once registered, only the serial number is compared; a different model name
                    // or manufacturer in the database is accepted.
                    LogManager.OutputLogW(
                        GetType().FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "SerialNo is not match. (Registerd: " + configMgr.AppConfig.JsonHeader.SerialNumber + ", DB: " + serialNo + ")",
                        LogLevel.ERROR);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true, meaning offline, when status is missing, when any row is flagged offline,
        /// or when reading the rows throws. status carries the STATUS_CODE of the first offline
        /// row.
        /// </summary>
        bool CheckOffline(List<Dictionary<string, string>> latestStatus, out string status)
        {
            status = "default";

            // No status rows at all count as offline, and status is left as "default".
            if (latestStatus == null || latestStatus.Count == 0)
            {
                return true;
            }

            try
            {
                foreach (var item in latestStatus)
                {
                    // Keys are read with the indexer, so a row lacking IS_OFFLINE, or an offline
                    // row lacking STATUS_CODE, throws into the catch. Only the exact text "1"
                    // marks a row offline.
                    if (item["IS_OFFLINE"] == "1")
                    {
                        status = item["STATUS_CODE"];
                        return true;
                    }
                }
            }
#pragma warning disable 0168
            catch (Exception e)
#pragma warning restore 0168
            {
                // Any exception counts as offline and status keeps "default", which the caller
                // then logs.
                return true;
            }

            // Online only when every row was read and none had IS_OFFLINE equal to "1".
            return false;
        }
    }
}
