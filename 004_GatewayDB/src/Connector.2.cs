/*
 * Trims old rows in the Firebird database, reads stored values (schema version, printer serial,
 * latest status codes, head temperature range), records an offline status and creates the database
 * file. Writers open their own FbConnection from _fbStringBuilder and retry the open on
 * DbException, pausing OPEN_WAIT_INTERVAL between tries. They then run all their statements in one
 * transaction that is rolled back on any error. Readers call the shared Select helpers up to three
 * times and retry only while those report WARNING_DB_OPEN. Outcomes come back as status codes,
 * with the data in out parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using FirebirdSql.Data.FirebirdClient;
using Gateway.Json;
using Gateway.Log;

namespace Gateway.DB {
    public partial class Connector {

        ///
        /// 不要データを削除します。
        ///
        /// 不要データ削除に成功した場合、0を返します。
        ///不要データ削除に失敗した場合、0以外を返します。
        public int DeleteOverData(int limitStatusInfo, int limitJob, int limitFwUpdate, int limitSpare, int limitHead, int limitTemp)
        {
            // Nothing is touched until the connection settings exist; ERROR_BEFORE_INIT tells the
            // caller that initialization has not run yet.
            if (_fbStringBuilder == null)
            {
                return ERROR_BEFORE_INIT;
            }
            // The connection and command are disposed by these using blocks even on the early
            // returns below, so no path leaves a connection open.
            using (var dbConnector = new FbConnection(_fbStringBuilder.ConnectionString))
            {
                using (var command = dbConnector.CreateCommand())
                {
                    FbTransaction transaction = null;
                    bool isOpen = false;
                    // Opening is tried up to OPEN_WAIT_RETRY times. A DbException sleeps
                    // OPEN_WAIT_INTERVAL and tries again. Any other exception is logged and ends
                    // the call with ERROR_FATAL.
                    for (int i = 0; i < OPEN_WAIT_RETRY; i++)
                    {
                        try
                        {
                            dbConnector.Open();
                        }
                        catch (DbException)
                        {
                            System.Threading.Thread.Sleep(OPEN_WAIT_INTERVAL);
                            continue;
                        }
                        catch (Exception ex)
                        {
                            LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + ex.Message, LogLevel.LEVEL_WARN);
                            return ERROR_FATAL;
                        }
                        isOpen = true;
                        break;
                    }

                    // Every attempt threw DbException; WARNING_DB_OPEN is kept apart from
                    // ERROR_FATAL so callers can treat an unopenable database as temporary.
                    if (isOpen == false)
                    {
                        return WARNING_DB_OPEN;
                    }

                    // DELETE対象のクエリを作成
                    List<string> queryList = new List<string>();

                    // SPART_PARTS_INFO
                    foreach (var query in _sparePartsIdTable)
                    {
                        // 一時テーブル初期化
                        queryList.Add("DELETE FROM delete_data_temp");
                        // 削除対象データ登録
                        var id = (query.Value ?? string.Empty).Replace("'", "''");
                        // For each spare part id, the scratch table delete_data_temp is refilled
                        // with the changed_datetime values of the limitSpare most recently updated
                        // rows (Firebird's ROWS n caps the result). Rows of that id whose
                        // changed_datetime is not among them are then deleted: with limitSpare 5
                        // and 8 rows for an id, the 3 oldest by updated go. Single quotes in the
                        // id are doubled so the value stays inside its SQL literal.
                        queryList.Add("INSERT INTO delete_data_temp SELECT changed_datetime FROM spare_parts_Info WHERE spare_parts_id = '" + id + "' order by updated desc ROWS " + limitSpare);
                        // 不要データ削除
                        queryList.Add("DELETE FROM SPARE_PARTS_INFO WHERE spare_parts_id = '" + id + "' AND changed_datetime NOT IN( SELECT id FROM delete_data_temp )");
                    }

                    // STATUS_INFO
                    // 一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp");
                    // 削除対象データ登録
                    queryList.Add("INSERT INTO delete_data_temp SELECT occurred_date_time FROM STATUS_INFO order by updated desc ROWS " + limitStatusInfo);
                    // 不要データ削除
                    queryList.Add("DELETE FROM STATUS_INFO a WHERE NOT EXISTS (SELECT * from delete_data_temp b where a.occurred_date_time = b.id )");

                    // JOB_INFO
                    // 一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp");
                    // 削除対象データ登録
                    queryList.Add("INSERT INTO delete_data_temp SELECT job_index FROM JOB_INFO order by updated desc ROWS " + limitJob);
                    // ジョブグループの一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp_sub");
                    // 削除対象のジョブグループを登録
                    queryList.Add("INSERT INTO DELETE_DATA_TEMP_SUB SELECT JOB_INDEX FROM JOB_GROUP WHERE JOB_GROUP_INDEX IN (SELECT DISTINCT b.JOB_GROUP_INDEX FROM DELETE_DATA_TEMP a inner join JOB_GROUP b on b.JOB_INDEX = a.ID)");
                    // The kept job indexes are widened to whole job groups. Every job sharing a
                    // JOB_GROUP_INDEX with a kept job is copied from delete_data_temp_sub into
                    // delete_data_temp, so a group is retained together even when some of its jobs
                    // fall outside the limitJob newest.
                    queryList.Add("INSERT INTO DELETE_DATA_TEMP SELECT ID FROM DELETE_DATA_TEMP_SUB;");
                    // インク量関連の不要データ削除
                    queryList.Add("DELETE FROM JOB_GROUP a WHERE NOT EXISTS ( SELECT b.ID from delete_data_temp b where a.job_group_index = b.id )");
                    // Ink usage rows are matched on job_index against the same widened keep set,
                    // and are removed before the job_info delete runs.
                    queryList.Add("DELETE FROM JOB_INK_USAGE a WHERE NOT EXISTS ( SELECT * from delete_data_temp b where a.job_index = b.id )");
                    queryList.Add("DELETE FROM JOB_TOTAL_INK_USAGE a WHERE NOT EXISTS ( SELECT * from delete_data_temp b where a.job_index = b.id )");
                    // ジョブデータの不要データ削除
                    queryList.Add("DELETE FROM job_info a WHERE NOT EXISTS ( SELECT * from delete_data_temp b where a.job_index = b.id )");

                    // FIRMWARE_UPDATE_INFO
                    // 一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp");
                    // 削除対象データ登録
                    queryList.Add("INSERT INTO delete_data_temp SELECT updated FROM firmware_update_info order by updated desc ROWS " + limitFwUpdate);
                    // 不要データ削除
                    queryList.Add("DELETE FROM firmware_update_info a WHERE NOT EXISTS (SELECT * from delete_data_temp b where a.updated = b.id )");

                    // HEAD_CLEANING_INFO
                    // 一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp");
                    // 削除対象データ登録
                    queryList.Add("INSERT INTO delete_data_temp SELECT id FROM head_cleaning_info order by updated desc ROWS " + limitHead);
                    // 不要データ削除
                    queryList.Add("DELETE FROM head_cleaning_info a WHERE NOT EXISTS (SELECT * from delete_data_temp b where a.id = b.id )");

                    // TEMPERATURE_HISTORY
                    // 一時テーブル初期化
                    queryList.Add("DELETE FROM delete_data_temp");
                    // 削除対象データ登録
                    queryList.Add("INSERT INTO delete_data_temp SELECT updated FROM temperature_history order by updated desc ROWS " + limitTemp);
                    // 不要データ削除
                    queryList.Add("DELETE FROM temperature_history a WHERE NOT EXISTS ( SELECT * from delete_data_temp b where a.updated = b.id )");

                    // Index
                    int idx = 0;
                    // Every block above clears delete_data_temp before filling it, so one table's
                    // keep set never leaks into the next. The statements then run strictly in list
                    // order inside one transaction: either every table is trimmed or, on any
                    // failure, none is.
                    try
                    {
                        transaction = dbConnector.BeginTransaction();
                        command.Transaction = transaction;

                        // Timing is collected only for the log: the query count at the start, each
                        // slow statement, and the total run time at the end.
                        Stopwatch sw = new Stopwatch();
                        LogManager.OutputLogI(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- --- ALL Query: " + queryList.Count + "---", LogLevel.LEVEL_INFO);
                        sw.Start();

                        Stopwatch sw_c = new Stopwatch();
                        for (idx = 0; idx < queryList.Count; idx++)
                        {
                            sw_c.Restart();
                            command.CommandText = queryList[idx];
                            command.ExecuteNonQuery();
                            sw_c.Stop();
                            // Only statements slower than 10 ms are reported, together with their
                            // index in queryList so the table block can be located; 1234 ms is
                            // printed as 1.234 seconds.
                            if (sw_c.ElapsedMilliseconds > 10)
                            {
                                LogManager.OutputLogI(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- IDX: " + idx + ": " + (((double)sw_c.ElapsedMilliseconds) / 1000.0), LogLevel.LEVEL_ERROR);
                            }
                        }

                        sw.Stop();
                        LogManager.OutputLogI(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- --- Total: " + (((double)sw.ElapsedMilliseconds) / 1000.0) + "---", LogLevel.LEVEL_ERROR);
                        // Commit happens only after every statement in queryList has run without
                        // an exception.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, LogLevel.LEVEL_ERROR);
                        // The rollback also undoes the deletes of earlier tables in this run, not
                        // just the failing statement.
                        if (transaction != null)
                        {
                            transaction.Rollback();
                        }
                        // command.CommandText still holds the statement that threw, so this line
                        // names exactly which query failed.
                        LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Execute -> " + command.CommandText, LogLevel.LEVEL_ERROR);
                        return ERROR_DELETE_LIMIT_OVER_ITEM;
                    }
                    finally
                    {
                        // Runs on the success path and on the early return from the catch alike.
                        dbConnector.Close();
                    }
                }
            }
            return SUCCESS;
        }

        /// <summary>
        /// Reads the schema version stored in DB_SYSTEM_INFO into dbVersion. An empty string with
        /// SUCCESS means the table does not exist or holds no data. ERROR_FATAL covers three failed
        /// opens, other query errors, and a table lacking DB_VERSION_KEY.
        /// </summary>
        public int GetDBVersion(out string dbVersion)
        {
            dbVersion = "";

            DBDataFormat[] data = null;
            bool isOpen = false;

            // DBが作成されていないのを判定するため内部実装として直接検索する
            for (int i = 0; i < 3; i++)
            {
                // Asking Firebird's rdb$relations catalog for the table name gives zero rows,
                // rather than a query error, when DB_SYSTEM_INFO is absent.
                string query = "SELECT rdb$relation_name FROM rdb$relations where rdb$relation_name = 'DB_SYSTEM_INFO'";
                int result = Select(new SelectCondition(GatewayTable.db_system_info, query), out data);
                // Only WARNING_DB_OPEN leads to another pass; any other failure code ends the
                // method with ERROR_FATAL at once.
                if (result == SUCCESS)
                {
                    // No catalog row means the table is missing, which is reported as success with
                    // an empty version.
                    if (data.Length == 0) return SUCCESS;
                    isOpen = true;
                    break;
                }
                else if (result != WARNING_DB_OPEN)
                {
                    return ERROR_FATAL;
                }
            }

            // Reached only when all three passes returned WARNING_DB_OPEN.
            if (isOpen == false)
            {
                return ERROR_FATAL;
            }

            Dictionary<string, string> systemData = null;
            isOpen = false;
            for (int i = 0; i < 3; i++)
            {
                // The same three-try pattern reads the key/value contents of DB_SYSTEM_INFO.
                int result = SelectForSystem(GatewayTable.db_system_info, out systemData);
                if (result == SUCCESS)
                {
                    isOpen = true;
                    break;
                }
                else if (result != WARNING_DB_OPEN)
                {
                    return ERROR_FATAL;
                }
            }

            if (isOpen == false)
            {
                return ERROR_FATAL;
            }

            try
            {
                if (systemData == null || systemData.Count == 0)
                {
                    dbVersion = "";
                    return SUCCESS;
                }

                // A table that has rows but no DB_VERSION_KEY entry makes the indexer throw
                // KeyNotFoundException, which the catch turns into ERROR_FATAL.
                dbVersion = systemData[DB_VERSION_KEY];
            }
            catch (Exception)
            {
                return ERROR_FATAL;
            }

            return SUCCESS;
        }

        ///
        /// プリンタシリアルを読み込みます。
        ///
        /// プリンタシリアル.
        ///
        /// プリンタシリアル読み込みに成功した場合、0を返します。<br>
        ///プリンタシリアル読み込みに失敗した場合、0以外を返します。
        public int ReadSerialNumber(out string serialNumber)
        {
            // serialNumber stays null whenever no serial is found; WriteOfflineStatus relies on
            // this null to detect an unregistered printer.
            serialNumber = null;

            // シリアルNo.はキャッシュしてある値を渡す
            if (!String.IsNullOrEmpty(_serialNumber))
            {
                // A non-empty cached _serialNumber is handed back without a query; null or an
                // empty string falls through to the database read.
                serialNumber = _serialNumber;
            }
            else
            {
                DBDataFormat[] data = null;
                bool isOpen = false;
                // Retries up to three times while Select reports WARNING_DB_OPEN; only the first
                // returned row is read below.
                for (int i = 0; i < 3; i++)
                {
                    int result = Select(GatewayTable.device_specific_data, out data, -1);
                    if (result == SUCCESS)
                    {
                        isOpen = true;
                        break;
                    }
                    else if (result != WARNING_DB_OPEN)
                    {
                        return ERROR_FATAL;
                    }
                }

                if (isOpen == false)
                {
                    return ERROR_FATAL;
                }

                try
                {
                    // An empty device_specific_data table is not an error: SUCCESS with
                    // serialNumber still null.
                    if (data == null || data.Length == 0)
                    {
                        return SUCCESS;
                    }

                    // A first row without SERIAL_NUMBER is reported as ERROR_FATAL by way of this
                    // throw and the catch below.
                    if (!data[0].FindValue("SERIAL_NUMBER", ref serialNumber)) throw new Exception();
                }
                catch (Exception)
                {
                    return ERROR_FATAL;
                }
            }

            return SUCCESS;
        }


        ///
        /// プリンタの状態情報を読み込みます。
        ///
        /// プリンタの状態情報.
        /// メインステータスと同時刻の状態情報
        ///
        /// プリンタの状態情報取得に成功した場合、0を返します。<br>
        ///プリンタの状態情報取得に失敗した場合、0以外を返します。
        public int ReadLatestStatusInfo(out List<string> latestStatusInfo, out string latestOccurredDateTime)
        {
            // The list is created before any query, so callers receive a non-null list even when
            // the open fails or no status rows exist.
            latestStatusInfo = new List<string>();
            latestOccurredDateTime = null;

            List<Dictionary<string, string>> latestList = null;
            bool isOpen = false;
            for (int i = 0; i < 3; i++)
            {
                int result = SelectLatestStatus(out latestList);
                if (result == SUCCESS)
                {
                    isOpen = true;
                    break;
                }
                else if (result != WARNING_DB_OPEN)
                {
                    return ERROR_FATAL;
                }
            }

            if (isOpen == false)
            {
                return ERROR_FATAL;
            }

            try
            {
                if (latestList == null || latestList.Count == 0)
                {
                    return SUCCESS;
                }

                // Each row contributes its STATUS_CODE, while the occurrence time comes from the
                // first row. A row missing either key throws KeyNotFoundException and gives
                // ERROR_FATAL, possibly with some codes already added.
                foreach (var item in latestList)
                {
                    latestStatusInfo.Add(item["STATUS_CODE"]);
                }
                latestOccurredDateTime = latestList[0]["OCCURRED_DATE_TIME"];
            }
            catch (Exception)
            {
                return ERROR_FATAL;
            }

            // Sorting with the default string comparer makes the result independent of row order:
            // rows giving "B" then "A" come back as "A", "B".
            latestStatusInfo.Sort();

            return SUCCESS;
        }

        ///
        /// ヘッド温度の最大値、最小値を取得します。
        ///
        /// ヘッド温度最大値
        /// ヘッド温度最小値
        ///
        /// データ作成に成功した場合は、0を返します。<br>
        ///データ作成に失敗した場合には、0以外を返します。
        public int ReadHeadMaxMinTemperature(out int? maxHeadTemp, out int? minHeadTemp)
        {
            // Unlike the other readers, unreadable temperatures do not fail the call. Missing,
            // empty or non-integer HEAD_MAX_TEMPERATURE or HEAD_MIN_TEMPERATURE values leave both
            // outputs null, and the method still returns SUCCESS.
            maxHeadTemp = null;
            minHeadTemp = null;
            DBDataFormat[] data = null;
            bool isOpen = false;
            int idx;

            for (idx = 0; idx < 3; idx++)
            {
                int result = Select(GatewayTable.maintenance_info, out data, -1);
                if (result == SUCCESS)
                {
                    isOpen = true;
                    break;
                }
                else if (result != WARNING_DB_OPEN)
                {
                    return ERROR_FATAL;
                }
            }

            if (isOpen == false)
            {
                return ERROR_FATAL;
            }

            try
            {
                // An empty maintenance_info table is the one data case reported as ERROR_NO_DATA
                // instead of SUCCESS.
                if (data.Length < 1)
                {
                    return ERROR_NO_DATA;
                }

                string maxHeadTempString = null;
                string minHeadTempString = null;

                if (!data[0].FindValue("HEAD_MAX_TEMPERATURE", ref maxHeadTempString)) throw new Exception();
                if (!data[0].FindValue("HEAD_MIN_TEMPERATURE", ref minHeadTempString)) throw new Exception();

                if (String.IsNullOrEmpty(maxHeadTempString) || String.IsNullOrEmpty(minHeadTempString))
                {
                    throw new Exception();
                }

                // int.Parse throws on text such as "45.5" or on values beyond the Int32 range; the
                // catch absorbs either.
                maxHeadTemp = int.Parse(maxHeadTempString);
                minHeadTemp = int.Parse(minHeadTempString);
            }
            catch (Exception)
            {
                // Both are reset so that a parsed maximum is never returned without its minimum.
                maxHeadTemp = null;
                minHeadTemp = null;
            }

            return SUCCESS;
        }

        ///
        /// オフラインステータスを書き込みます。
        ///
        /// ステータスの発生時刻
        ///
        /// オフラインステータスの書き込みに成功した場合、0 を返します。<br>
        /// オフラインステータスの書き込みに失敗した場合、0 以外を返します。
        public int WriteOfflineStatus(DateTime occurredDateTime)
        {
            if (_fbStringBuilder == null)
            {
                return ERROR_BEFORE_INIT;
            }

            // シリアルNo.を取得できない場合はオフラインステータスをフィルタリングする
            string serialNumber = null;
            // The return code is ignored and only a null serial counts. An unregistered printer
            // therefore skips the write and returns SUCCESS, as does a read error that leaves the
            // serial null.
            ReadSerialNumber(out serialNumber);
            if (serialNumber == null)
            {
                LogManager.OutputLogI(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "[Auto] Canceled to offline status update because printer is not registered.",
                        LogLevel.LEVEL_INFO);
                return SUCCESS;
            }


            // ステータス情報構造体を作る
            CMainStatusInfo[] mainStatus = new CMainStatusInfo[1];
            // A single main status carrying OFFLINE_STATUS_CODE, with no details, actions or head
            // temperature, describes the offline event.
            mainStatus[0] = new CMainStatusInfo();
            mainStatus[0].StatusCode        = OFFLINE_STATUS_CODE;
            mainStatus[0].StatusDetails     = null;
            mainStatus[0].Actions           = null;
            CStatusInfo statusInfo = new CStatusInfo();
            statusInfo.MainStatusInfo = mainStatus;

            // TimeZoneIDがUTCならばCoordinated universal timeとしてTimeZoneIDを付けない
            if (occurredDateTime.Kind == DateTimeKind.Utc)
            {
                // UTC times get a literal Z suffix. Local and Unspecified kinds get the local
                // offset appended with its colon removed, so +09:00 becomes +0900 after the
                // seconds.
                statusInfo.OccurredDateTime = occurredDateTime.ToString("yyyyMMddTHHmmssZ");
            }
            else
            {
                statusInfo.OccurredDateTime = occurredDateTime.ToString("yyyyMMddTHHmmss") + occurredDateTime.ToString("zzz").Replace(":", "");
            }
            statusInfo.HeadTemperature = null;

            string[] mainQueries;
            string[] subQueries;
            // MakeStatusInfoCommands builds the main and sub SQL from the status, receiving
            // DateTime.Now separately from the occurrence time. Any non-SUCCESS code is returned
            // before the database is opened.
            int result = MakeStatusInfoCommands(serialNumber, statusInfo, out mainQueries, out subQueries, DateTime.Now);
            if (result != SUCCESS)
            {
                return result;
            }

            using (var dbConnector = new FbConnection(_fbStringBuilder.ConnectionString))
            {
                using (var command = dbConnector.CreateCommand())
                {
                    FbTransaction transaction = null;

                    // Index
                    int idx = 0;
                    bool isOpen = false;
                    // Same open retry as in DeleteOverData: DbException waits and retries,
                    // anything else is logged and fatal.
                    for (int i = 0; i < OPEN_WAIT_RETRY; i++)
                    {
                        try
                        {
                            dbConnector.Open();
                        }
                        catch (DbException)
                        {
                            System.Threading.Thread.Sleep(OPEN_WAIT_INTERVAL);
                            continue;
                        }
                        catch (Exception ex)
                        {
                            LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + ex.Message, LogLevel.LEVEL_WARN);
                            return ERROR_FATAL;
                        }
                        isOpen = true;
                        break;
                    }

                    if (isOpen == false)
                    {
                        return WARNING_DB_OPEN;
                    }

                    try
                    {
                        transaction = dbConnector.BeginTransaction();
                        command.Transaction = transaction;

                        // Main statements run before sub statements in one transaction, so a
                        // failure in either set rolls back the whole status record.
                        for (idx = 0; idx < mainQueries.Length; idx++)
                        {
                            command.CommandText = mainQueries[idx];
                            command.ExecuteNonQuery();
                        }

                        for (idx = 0; idx < subQueries.Length; idx++)
                        {
                            command.CommandText = subQueries[idx];
                            command.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (transaction != null)
                        {
                            transaction.Rollback();
                        }
                        LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, LogLevel.LEVEL_ERROR);
                        // command.CommandText still holds the statement that threw, so the log
                        // names the failing query.
                        LogManager.OutputLogF(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Execute -> " + command.CommandText, LogLevel.LEVEL_ERROR);
                        return ERROR_INSERT_OR_UPDATE;
                    }
                    finally
                    {
                        dbConnector.Close();
                    }
                }
            }

            return SUCCESS;
        }

        ///
        /// 指定したパスのデータベースファイルを作成します。
        ///
        /// データベースファイルのパス
        ///
        /// データベース作成に成功したら0を返します。<br>
        /// データベース作成に失敗したら0以外を返します。
        private int CreateDB(string dbFilePath)
        {
            // _fbStringBuilder is used without a null check, so it must be set before this runs.
            // Exceptions from database creation or the ACL calls propagate to the caller; only a
            // table creation failure comes back as a code.
            int result = SUCCESS;

            // Firebird creates the file with a 4096-byte page size and forced writes on. Overwrite
            // is false, so an existing file makes this throw instead of being replaced.
            FbConnection.CreateDatabase(_fbStringBuilder.ConnectionString, 4096, true, false);

            // Gatewayファイルのフルコントロールを付与（ACLはWindowsのみ）
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // On Windows, an Allow FullControl entry for the World SID (Everyone) is added to
                // the file's existing ACL, so processes under other accounts can open the database
                // file.
                FileSystemAccessRule everyone = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
                var rule = File.GetAccessControl(dbFilePath);
                rule.AddAccessRule(everyone);
                File.SetAccessControl(dbFilePath, rule);
            }

            result = CreateGatewayTables();
            if (result != SUCCESS)
            {
                // The partly built database is removed when table creation fails, so a later
                // attempt starts without a file rather than meeting the overwrite=false refusal.
                File.Delete(dbFilePath);
            }

            return result;
        }
    }
}
