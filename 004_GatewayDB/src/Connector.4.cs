/*
 * Turns one parsed connector message into an ordered list of SQL command strings for the device
 * database, and also builds commands for three system tables from key/value dictionaries.
 * MakeSqlCommand walks the message section by section and calls one builder per section. Each
 * builder fills an out parameter and returns SUCCESS or an error code, and the first error ends
 * the whole batch with no commands returned. Builders put the fields into a positional string
 * array and turn negative or out-of-range numbers into null, then let the matching DBDataFormat
 * class decide which nulls are allowed and produce the INSERT text. Every row in a batch carries
 * the same update time, formatted to milliseconds. Status handling also reads the latest stored
 * status so that an unchanged status only refreshes its time, and head-temperature history
 * commands are held back and appended at the very end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gateway.CommonLib;
using Gateway.Json;
using Gateway.Log;

namespace Gateway.DB
{
    /// <summary>
    /// コネクタボードが扱うことができるクラス
    /// </summary>
    public partial class Connector
    {
        /// <summary>
        /// デバイス・ステータス・データベースに登録するSQLコマンドを作成する処理を行う。
        /// </summary>
        /// <param name="jsonData">コネクタから受け取った情報を格納したデータ</param>
        /// <param name="sendCommands">DBに登録する全てのSQLコマンド</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeSqlCommand(GatewayJsonStruct jsonData, out string[] sendCommands, DateTime update)
        {
            // Two lists are kept: one for commands in section order, and one for delayed commands.
            // Only the status section fills the delayed list, and it is appended after everything
            // else.
            List<string> sendCommand            = new List<string>();
            List<string> sendCommandDelay       = new List<string>();
            // Set to null first, so every early return below leaves the caller with no commands at
            // all and a partial batch is never handed out.
            sendCommands                        = null;

            // The serial number from the device-specific block becomes the key column of every row
            // built by the later section builders.
            string serialNumber = jsonData.DeviceSpecificData.SerialNumber;

            // DeviceSpecificData
            string tmpSendCmd = null;
            // The device-specific block is mandatory. Its builder fails when the block is null or
            // required values are missing, and that error stops the batch before any other section
            // is looked at.
            int result = MakeDeviceSpecificCommand(jsonData.DeviceSpecificData, out tmpSendCmd, update);
            if (result != SUCCESS)
            {
                return result;
            }
            // A null command is skipped rather than added. The same guard follows every builder
            // call below.
            if (tmpSendCmd != null)
            {
                sendCommand.Add(tmpSendCmd);
            }

            // StatusInfo
            if (jsonData.StatusInfo != null)
            {
                string[] tmpCommands = null;
                string[] tmpDelayCmd = null;
                // The status builder returns two arrays: ordinary status commands, and
                // temperature-history commands that must run after all other rows.
                result = MakeStatusInfoCommands(serialNumber, jsonData.StatusInfo, out tmpCommands, out tmpDelayCmd, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpCommands != null)
                {
                    sendCommand.AddRange(tmpCommands);
                    // On SUCCESS the status builder fills both arrays together, so the delayed
                    // array is taken from the same result as the ordinary one.
                    sendCommandDelay.AddRange(tmpDelayCmd);
                }
            }

            // JobInfo
            if (jsonData.JobInfo != null)
            {
                tmpSendCmd = null;
                // Builds the single job row. The job-related builders that follow reuse
                // JobInfo.JobIndex, so all rows of one job share that index.
                result = MakeJobInfoCommands(serialNumber, jsonData.JobInfo, out tmpSendCmd, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCmd != null)
                {
                    sendCommand.Add(tmpSendCmd);
                }

                string[] tmpCommands = null;
                // Unlike the group array further down, a null JobInkUsage is an error in its
                // builder, so a JobInfo without ink usage fails the whole batch.
                result = MakeJobInkUsage(serialNumber, jsonData.JobInfo.JobIndex, jsonData.JobInfo.JobInkUsage, out tmpCommands, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpCommands != null)
                {
                    sendCommand.AddRange(tmpCommands);
                }

                tmpCommands = null;
                // Total ink usage is also required once JobInfo is present. It is built with the
                // same per-ink column layout as the job ink usage rows.
                result = MakeJobTotalInkUsage(serialNumber, jsonData.JobInfo.JobIndex, jsonData.JobInfo.JobTotalInkUsage, out tmpCommands, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpCommands != null)
                {
                    sendCommand.AddRange(tmpCommands);
                }

                tmpCommands = null;
                // A null or single-entry group is accepted. Group rows are produced only when this
                // job has the lowest index in its group, so a group is written once instead of by
                // every member.
                result = MakeJobGroup(serialNumber, jsonData.JobInfo.JobIndex, jsonData.JobInfo.JobGroup, out tmpCommands, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpCommands != null)
                {
                    sendCommand.AddRange(tmpCommands);
                }
            }

            // MaintenanceInfo
            if (jsonData.MaintenanceInfo != null)
            {
                tmpSendCmd = null;
                // The maintenance row is built first. The firmware, spare-parts and head-cleaning
                // sub-blocks after it are each optional and are skipped when null.
                result = MakeMaintenanceInfo(serialNumber, jsonData.MaintenanceInfo, out tmpSendCmd, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCmd != null)
                {
                    sendCommand.Add(tmpSendCmd);
                }

                if (jsonData.MaintenanceInfo.FirmwareUpdateInfo != null)
                {
                    tmpSendCmd = null;
                    string[] tmpCommands = null;
                    // Firmware entries whose UpdatedVersion is "0" produce no command, so an empty
                    // array is possible here and still counts as SUCCESS.
                    result = MakeFWUpdateInfo(serialNumber, jsonData.MaintenanceInfo.FirmwareUpdateInfo, out tmpCommands, update);
                    if (result != SUCCESS)
                    {
                        return result;
                    }
                    if (tmpCommands != null)
                    {
                        sendCommand.AddRange(tmpCommands);
                    }
                }

                if (jsonData.MaintenanceInfo.SparePartsInfo != null)
                {
                    string[] tmpCommands = null;
                    // The spare-parts commands come back as an array and are appended in the order
                    // they are returned.
                    result = MakeSparePartsInfo(serialNumber, jsonData.MaintenanceInfo.SparePartsInfo, out tmpCommands, update);
                    if (result != SUCCESS)
                    {
                        return result;
                    }
                    if (tmpCommands != null)
                    {
                        sendCommand.AddRange(tmpCommands);
                    }
                }

                if (jsonData.MaintenanceInfo.HeadCleaning != null)
                {
                    tmpSendCmd = null;
                    // Head cleaning gives at most one command, so Add is used here rather than
                    // AddRange.
                    result = MakeHeadCleaningInfo(serialNumber, jsonData.MaintenanceInfo.HeadCleaning, out tmpSendCmd, update);
                    if (result != SUCCESS)
                    {
                        return result;
                    }
                    if (tmpSendCmd != null)
                    {
                        sendCommand.Add(tmpSendCmd);
                    }
                }
            }

            // UsageInfo
            if (jsonData.UsageInfo != null)
            {
                tmpSendCmd = null;
                // The usage row comes first. The total-ink and flushing-ink arrays after it are
                // optional and are checked for null separately.
                result = MakeUsageInfo(serialNumber, jsonData.UsageInfo, out tmpSendCmd, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCmd != null)
                {
                    sendCommand.Add(tmpSendCmd);
                }

                if (jsonData.UsageInfo.TotalInkConsumption != null)
                {
                    string[] tmpCommands = null;
                    result = MakeTotalInkConsumption(serialNumber, jsonData.UsageInfo.TotalInkConsumption, out tmpCommands, update);
                    if (result != SUCCESS)
                    {
                        return result;
                    }
                    if (tmpCommands != null)
                    {
                        sendCommand.AddRange(tmpCommands);
                    }
                }

                if (jsonData.UsageInfo.TotalInkConsumptionByHeadFlushing != null)
                {
                    string[] tmpCommands = null;
                    // Ink spent on head flushing is built by its own builder, but it goes into the
                    // same command list right after the total consumption rows.
                    result = MakeTotalFlushingInkConsumption(serialNumber, jsonData.UsageInfo.TotalInkConsumptionByHeadFlushing, out tmpCommands, update);
                    if (result != SUCCESS)
                    {
                        return result;
                    }
                    if (tmpCommands != null)
                    {
                        sendCommand.AddRange(tmpCommands);
                    }
                }
            }

            // Delayed temperature-history inserts go last, after the usage rows, so they follow
            // every other command of the message.
            sendCommand.AddRange(sendCommandDelay);

            // On success the array always holds at least the device-specific row.
            sendCommands = sendCommand.ToArray();

            return SUCCESS;
        }

        /// <summary>
        /// システムDBに登録するSQLコマンドを作成する処理を行う。
        /// </summary>
        /// <param name="gatewayTable">データを挿入するテーブル</param>
        /// <param name="updateOrInsertData">データベースに登録するデータ</param>
        /// <param name="sendCommands">システムDBに登録する全てのSQLコマンド</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeSqlCommandForSystem(GatewayTable gatewayTable, Dictionary<string, string> updateOrInsertData, out string[] sendCommands, DateTime update)
        {
            // This stays null on the ERROR_PARAM path and whenever a builder fails.
            sendCommands = null;
            List<string> commandList = new List<string>();

            // Only three table values are handled. Any other GatewayTable returns ERROR_PARAM
            // without building anything; for example, usage_info is routed to MakeCounterCommand.
            if (gatewayTable == GatewayTable.snmp_system_info)
            {
                string[] tmpSendCommand = null;
                int result = MakeSnmpSystemCommand(updateOrInsertData, out tmpSendCommand, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCommand != null)
                {
                    commandList.AddRange(tmpSendCommand);
                }
            }
            else if (gatewayTable == GatewayTable.usage_info)
            {
                string[] tmpSendCommand = null;
                int result = MakeCounterCommand(updateOrInsertData, out tmpSendCommand, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCommand != null)
                {
                    commandList.AddRange(tmpSendCommand);
                }
            }
            else if (gatewayTable == GatewayTable.media_setting_info)
            {
                // The media-setting builder returns a single command rather than an array, so this
                // branch uses Add instead of AddRange.
                string tmpSendCommand = null;
                int result = MakeSettingInfoCommand(updateOrInsertData, out tmpSendCommand, update);
                if (result != SUCCESS)
                {
                    return result;
                }
                if (tmpSendCommand != null)
                {
                    commandList.Add(tmpSendCommand);
                }
            }
            else
            {
                return ERROR_PARAM;
            }

            sendCommands = commandList.ToArray();

            return SUCCESS;
        }

        /// <summary>
        /// Gateway.DB.Connector.DBへ登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="deviceSpecificData">装置固有情報</param>
        /// <param name="sendCommand">DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeDeviceSpecificCommand(CDeviceSpecificData deviceSpecificData, out string sendCommand, DateTime update)
        {
            sendCommand = null;

            // A missing block is reported as ERROR_PARAM_STRUCT, the same code used when a
            // required field is null.
            if (deviceSpecificData == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DeviceSpecificData object is is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // Column order is serial, manufacturer, model, update time. Both CheckNullAcceptable
            // and MakeInsertQuery read the array by position, so the order must match the format
            // class.
            string[] data = new string[]{ deviceSpecificData.SerialNumber, deviceSpecificData.Manufacturer, deviceSpecificData.ModelName, update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
            if (!DBDataFormatDeviceSpecific.CheckNullAcceptable(data))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatDeviceSpecific.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // A null result from the query builder is reported as ERROR_PARSE_DATA, which keeps it
            // apart from the input-check errors above.
            sendCommand = DBDataFormatDeviceSpecific.MakeInsertQuery(data);
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to MakeDeviceSpecificCommand().", LogLevel.ERROR);
                return ERROR_PARSE_DATA;
            }

            return SUCCESS;
        }

        /// <summary>
        /// ステータス情報テーブルへ登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="statusInfo">ステータス情報</param>
        /// <param name="sendCommand">ステータスDBに登録するデータ</param>
        /// <param name="sendCommandDelay">ステータスDBに登録するデータ(最後に実行する)</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeStatusInfoCommands(string serialNumber, CStatusInfo statusInfo, out string[] sendCommand, out string[] sendCommandDelay, DateTime update)
        {
            // Both outputs start as null, so any error return gives the caller neither ordinary
            // nor delayed commands.
            sendCommand         = null;
            sendCommandDelay    = null;
            List<string> sendSqlCommand   = new List<string>();
            List<string> sendSqlDelay     = new List<string>();

            // Check param
            if ((statusInfo == null) || (statusInfo.MainStatusInfo == null) || (statusInfo.OccurredDateTime == null))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "MainStatusInfo\u3000Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // Create delay sql command.
            if (statusInfo.HeadTemperature != null)
            {
                // These starting values are replaced through the out parameters of
                // CalcTemperatureStatistics. Only the average is stored; max and min are not used
                // afterwards.
                int min = -280;
                int max = 0;
                int avg = 0;
                // The eight head readings are passed in fixed Head1 to Head8 order as one array.
                Calculate.CalcTemperatureStatistics(new int[]{ statusInfo.HeadTemperature.Head1,
                                                                statusInfo.HeadTemperature.Head2,
                                                                statusInfo.HeadTemperature.Head3,
                                                                statusInfo.HeadTemperature.Head4,
                                                                statusInfo.HeadTemperature.Head5,
                                                                statusInfo.HeadTemperature.Head6,
                                                                statusInfo.HeadTemperature.Head7,
                                                                statusInfo.HeadTemperature.Head8 }, out avg, out max, out min);
                // The history row holds the update time, the serial number and the average as
                // decimal text.
                string[] tmpDelayData = new string[] { update.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                                        serialNumber,
                                                        avg.ToString()
                                                      };

                if (!DBDataFormatTemperatureHistory.CheckNullAcceptable(tmpDelayData))
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatHeadTemperatureHistory.", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }

                // The history insert goes into the delayed list, so the caller can place it after
                // all other commands of the batch.
                sendSqlDelay.Add(DBDataFormatTemperatureHistory.MakeInsertQuery(tmpDelayData));
            }

            // Get the latest main-status code in DB. (String separated by colons)
            List<string> preStatusCode;
            string       preTimeStamp;
            // A failed read is only logged as a warning. Processing goes on with whatever the out
            // values hold.
            if (ReadLatestStatusInfo(out preStatusCode, out preTimeStamp) != SUCCESS)
            {
                LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get latest StatusInfo.", LogLevel.INFO);
            }

            // Create TemporaryTable
            if (SelectValidStatusCode() != SUCCESS)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get valid status.", LogLevel.ERROR);
                return ERROR_FATAL;
            }

            // 変換テーブルにあるステータスコードのみ(ステータス情報)を抽出
            // Extract ControllerStatusCodes contained in the convert table (Status information).
            List<string> tmpStatusCode = new List<string>();
            // Codes not found in _convertTableList are dropped. For example, incoming A, C, B
            // where only A and B are listed leaves A, B.
            for (int i = 0; i < statusInfo.MainStatusInfo.Length; ++i)
            {
                string tmpStatus = statusInfo.MainStatusInfo[i].StatusCode;
                if (_convertTableList.Contains(tmpStatus))
                {
                    tmpStatusCode.Add(tmpStatus);
                }
            }

            // If no listed code remains, no status rows are written. The history insert built
            // earlier is still returned, with SUCCESS.
            if (tmpStatusCode.Count() == 0)
            {
                // The temperature history is still stored.
                sendCommand = sendSqlCommand.ToArray();
                sendCommandDelay = sendSqlDelay.ToArray();
                return SUCCESS;
            }

            // 比較のためコロン区切りで比較のためにソートをかける
            tmpStatusCode.Sort();

            // SequenceEqual compares element by element in order, which is why the list was sorted
            // first. For example, stored A, B and incoming B, A (sorted to A, B) match, so no new
            // status rows are inserted.
            if (tmpStatusCode.SequenceEqual(preStatusCode))
            {
                // If the contents of the status do not change, update the date only.
                string sqlQuery = "UPDATE status_info SET updated = '" + update.ToString("yyyy-MM-dd HH:mm:ss.fff") + "' WHERE occurred_date_time = '" + (preTimeStamp ?? "").Replace("'", "''") + "';";
                // Only the updated column is changed, on the row whose occurred_date_time equals
                // the stored timestamp. Single quotes in that timestamp are doubled, and a null
                // timestamp becomes an empty string.
                sendSqlCommand.Add(sqlQuery);
            }
            else
            {
                // This loop walks the original MainStatusInfo order, not the sorted list, and
                // repeats the same membership test. The result is one status row per listed code,
                // in arrival order.
                for (int i = 0; i < statusInfo.MainStatusInfo.Length; ++i)
                {
                    string tmpStatus = statusInfo.MainStatusInfo[i].StatusCode;
                    if (_convertTableList.Contains(tmpStatus))
                    {
                        // Make sendCommand. (Status information)
                        string[] tmpData = new string[] { serialNumber,
                                                        statusInfo.MainStatusInfo[i].StatusCode,
                                                        statusInfo.OccurredDateTime,
                                                        update.ToString("yyyy-MM-dd HH:mm:ss.fff") };

                        // Both checks run for every listed code, although OccurredDateTime is
                        // shared by all of them. The first failure returns ERROR_PARAM_STRUCT and
                        // discards every command built so far.
                        if (!DBDataFormatStatusInfo.CheckNullAcceptable(tmpData))
                        {
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatStatusInfo.", LogLevel.INFO);
                            return ERROR_PARAM_STRUCT;
                        }
                        if (!DBDataFormatStatusInfo.CheckValueDefinition(statusInfo.OccurredDateTime))
                        {
                            LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "OccurredDateTime is invalid in DBDataFormatStatusInfo.", LogLevel.INFO);
                            return ERROR_PARAM_STRUCT;
                        }

                        //Make sendCommand. (Status message information)
                        if (statusInfo.MainStatusInfo[i].StatusDetails != null || statusInfo.MainStatusInfo[i].Actions != null)
                        {
                            // A message row is written only when details or actions exist. A
                            // missing one is passed as an empty string, so the null check sees
                            // text in that column.
                            string[] tmpMessageData = new string[] { statusInfo.MainStatusInfo[i].StatusCode,
                                                                     statusInfo.MainStatusInfo[i].StatusDetails == null ? "" : statusInfo.MainStatusInfo[i].StatusDetails,
                                                                     statusInfo.MainStatusInfo[i].Actions == null ? "" : statusInfo.MainStatusInfo[i].Actions,
                                                                     update.ToString("yyyy-MM-dd HH:mm:ss.fff") };

                            if (!DBDataFormatStatusMessageInfo.CheckNullAcceptable(tmpMessageData))
                            {
                                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatStatusMessageInfo.", LogLevel.INFO);
                                return ERROR_PARAM_STRUCT;
                            }

                            // For each code the message row is added before its status row.
                            sendSqlCommand.Add(DBDataFormatStatusMessageInfo.MakeInsertQuery(tmpMessageData));
                        }

                        sendSqlCommand.Add(DBDataFormatStatusInfo.MakeInsertQuery(tmpData));
                    }
                }

                if (sendSqlCommand.Count == 0)
                {
                    LogManager.OutputLogF("Connector.MakeSparePartsInfo", "Failed to MakeInsertQuery().", LogLevel.ERROR);
                    return ERROR_PARSE_DATA;
                }
            }

            // On the unchanged path the list holds just the UPDATE. On the changed path it holds
            // the message and status inserts.
            sendCommand = sendSqlCommand.ToArray();
            sendCommandDelay = sendSqlDelay.ToArray();

            return SUCCESS;
        }

        /// <summary>
        /// ジョブ情報DBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="jobInfo">ジョブ情報</param>
        /// <param name="sendCommand">ジョブ情報DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeJobInfoCommands(string serialNumber, CJobInfo jobInfo, out string sendCommand, DateTime update)
        {
            // Stays null on every error path, so the caller adds nothing for the job.
            sendCommand = null;

            if (jobInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "JobInfo Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // Negative measurements become null, and CheckNullAcceptable then decides whether that
            // column may be empty. The Eclosion fields and PrintMode use -1 as the threshold
            // instead of 0, so -1 is kept as the text "-1" and only lower values become null. For
            // example, PrintWidth -1 becomes null while PrintMode -1 stays "-1".
            string[] rawData = new string[] { serialNumber,
                                              jobInfo.JobIndex,
                                              jobInfo.StartDateTime,
                                              jobInfo.FinishDateTime,
                                              jobInfo.DocumentName,
                                              jobInfo.JobStatus,
                                              jobInfo.PrintWidth < 0 ? null :  jobInfo.PrintWidth.ToString(),
                                              jobInfo.PrintHeight < 0 ? null : jobInfo.PrintHeight.ToString(),
                                              jobInfo.HorizontalResolution < 0 ? null : jobInfo.HorizontalResolution.ToString(),
                                              jobInfo.VerticalResolution < 0 ? null : jobInfo.VerticalResolution.ToString(),
                                              jobInfo.PrintedArea < 0 ? null : jobInfo.PrintedArea.ToString(),
                                              jobInfo.PrintCopyCount < 0 ? null : jobInfo.PrintCopyCount.ToString(),
                                              jobInfo.PrintSpeed < 0 ? null : jobInfo.PrintSpeed.ToString(),
                                              jobInfo.PrintingTime < 0 ? null : jobInfo.PrintingTime.ToString(),
                                              jobInfo.EclosionType < -1 ? null : jobInfo.EclosionType.ToString(),
                                              jobInfo.EclosionMode < -1 ? null : jobInfo.EclosionMode.ToString(),
                                              jobInfo.EclosionDotMode < -1 ? null : jobInfo.EclosionDotMode.ToString(),
                                              jobInfo.PrintMode < -1 ? null : jobInfo.PrintMode.ToString(),
                                              update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
            // The checks run in a fixed order: null acceptance on the whole array, then the start
            // and finish strings, then the print mode on its raw integer. The first failure
            // returns ERROR_PARAM_STRUCT.
            if (!DBDataFormatJobInfo.CheckNullAcceptable(rawData))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatJobInfo.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }
            if (!DBDataFormatJobInfo.CheckValueDefinition(jobInfo.StartDateTime, jobInfo.FinishDateTime))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "StartDateTime or FinishDateTime is invalid in DBDataFormatJobInfo.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }
            if (!DBDataFormatJobInfo.CheckPrintMode(jobInfo.PrintMode))
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Print mode [" + jobInfo.PrintMode + "] is invalid. (0 <= PrintMode <= 10)", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // The insert text is built only after all three checks pass; a null result is reported
            // as ERROR_PARSE_DATA.
            sendCommand = DBDataFormatJobInfo.MakeInsertQuery(rawData);
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to MakeInsertQuery().", LogLevel.ERROR);
                return ERROR_PARSE_DATA;
            }

            return SUCCESS;
        }

        /// <summary>
        /// ジョブインク使用量DBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="jobIndex">インデックス番号</param>
        /// <param name="inkUsage">インク使用量情報</param>
        /// <param name="sendCommand">インク使用量DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeJobInkUsage(string serialNumber, string jobIndex, CInkUsage[] inkUsage, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> sendSqlCommand = new List<string>();

            // A null array is an error here, but an empty array yields an empty command array and
            // SUCCESS.
            if (inkUsage == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "InkUsage Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            for (int i = 0; i < inkUsage.Length; ++i)
            {
                // The colour name is mapped to a numeric ID. A negative ID becomes null, and
                // whether that is allowed is left to CheckNullAcceptable, as it is for the
                // negative dot counts and usage.
                int tmpInkID = ConvertColorNameToID(inkUsage[i].InkID);
                string[] tmpData = new string[] { serialNumber,
                                                jobIndex,
                                                tmpInkID < 0 ? null : tmpInkID.ToString(),
                                                inkUsage[i].SDotCount < 0 ? null : inkUsage[i].SDotCount.ToString(),
                                                inkUsage[i].MDotCount < 0 ? null : inkUsage[i].MDotCount.ToString(),
                                                inkUsage[i].LDotCount < 0 ? null : inkUsage[i].LDotCount.ToString(),
                                                inkUsage[i].InkUsage < 0 ? null : inkUsage[i].InkUsage.ToString(),
                                                update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // The first entry that fails stops the loop. Commands already built for earlier
                // entries are dropped with the error, and the log names the failing InkID.
                if (!DBDataFormatJobInkUsage.CheckNullAcceptable(tmpData))
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatInkUsage(INK_ID: " + inkUsage[i].InkID + ").", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }

                // One insert per ink entry, in array order, all tagged with the same jobIndex.
                sendSqlCommand.Add(DBDataFormatJobInkUsage.MakeInsertQuery(tmpData));
            }

            sendCommand = sendSqlCommand.ToArray();

            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to MakeInsertQuery().", LogLevel.ERROR);
                return ERROR_PARSE_DATA;
            }

            return SUCCESS;
        }

        /// <summary>
        /// ジョブインク総使用量DBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="jobIndex">インデックス番号</param>
        /// <param name="inkUsage">インク使用量情報</param>
        /// <param name="sendCommand">インク使用量DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeJobTotalInkUsage(string serialNumber, string jobIndex, CInkUsage[] inkUsage, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> sendSqlCommand = new List<string>();

            // As with job ink usage, a null array fails, while an empty one returns an empty array
            // with SUCCESS.
            if (inkUsage == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "TotalInkUsage Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            for (int i = 0; i < inkUsage.Length; ++i)
            {
                // The row layout matches MakeJobInkUsage: serial, job index, ink ID, three dot
                // counts, usage, update time.
                int tmpInkID = ConvertColorNameToID(inkUsage[i].InkID);
                string[] tmpData = new string[] { serialNumber,
                                                jobIndex,
                                                tmpInkID < 0 ? null : tmpInkID.ToString(),
                                                inkUsage[i].SDotCount < 0 ? null : inkUsage[i].SDotCount.ToString(),
                                                inkUsage[i].MDotCount < 0 ? null : inkUsage[i].MDotCount.ToString(),
                                                inkUsage[i].LDotCount < 0 ? null : inkUsage[i].LDotCount.ToString(),
                                                inkUsage[i].InkUsage < 0 ? null : inkUsage[i].InkUsage.ToString(),
                                                update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // The null check uses the job ink usage format, while the insert below uses the
                // total ink usage format, so both classes must agree on the column positions.
                if (!DBDataFormatJobInkUsage.CheckNullAcceptable(tmpData))
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Some necessary value is null in DBDataFormatInkUsage(INK_ID: " + inkUsage[i].InkID + ").", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }

                // One insert per entry, written through the JobTotalInkUsage format.
                sendSqlCommand.Add(DBDataFormatJobTotalInkUsage.MakeInsertQuery(tmpData));
            }

            sendCommand = sendSqlCommand.ToArray();

            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to MakeInsertQuery().", LogLevel.ERROR);
                return ERROR_PARSE_DATA;
            }

            return SUCCESS;
        }

        /// <summary>
        /// ジョブグループDBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="jobIndex">インデックス番号</param>
        /// <param name="jobGroup">一括印刷情報</param>
        /// <param name="sendCommand">ジョブグループDBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeJobGroup(string serialNumber, string jobIndex, string[] jobGroup, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> sendSqlCommand = new List<string>();

            // NULLの場合も正としてエラーにしない
            if (jobGroup == null)
            {
                return SUCCESS;
            }
            // A group with zero or one entry is treated as no group: the method returns SUCCESS
            // with sendCommand still null.
            if (jobGroup.Length <= 1)
            {
                return SUCCESS;
            }

            // Result 1 means this job holds the lowest index of its group, 0 means another member
            // does, and -1 means the index or the group data is invalid.
            int tmpResult = JobIndexIsMinimum(jobIndex, jobGroup);
            if (tmpResult == -1)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "JobGroup is not a number or is a negative value.", LogLevel.INFO);
                return ERROR_PARAM;
            }
            else if (tmpResult == 0)
            {
                // Members other than the lowest write nothing, which leaves the group rows to the
                // lowest-index job.
                return SUCCESS;
            }

            // Writes one row per group member, including the job itself, each pairing this
            // jobIndex with a member index. For example, jobIndex "3" with group "3","5","8" gives
            // rows (3,3), (3,5) and (3,8).
            for (int i = 0; i < jobGroup.Length; ++i)
            {
                string[] tmpData = new string[] { serialNumber,
                                                jobIndex,
                                                jobGroup[i],
                                                update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // No null check runs here; entries were already parsed as non-negative integers by
                // JobIndexIsMinimum.
                sendSqlCommand.Add(DBDataFormatJobGroup.MakeInsertQuery(tmpData));
            }

            sendCommand = sendSqlCommand.ToArray();

            return SUCCESS;
        }

        /// <summary>
        /// 一括印刷の指定したジョブIDと他ジョブIDの関連チェックを行う処理
        /// </summary>
        /// <param name="jobIndex">インデックス番号</param>
        /// <param name="jobGroup">一括印刷情報</param>
        /// <returns>スタートリンク(1) オブジェクトリンク(0) エラー(-1)</returns>
        private int JobIndexIsMinimum(string jobIndex, string[] jobGroup)
        {
            int result = -1;
            // The job index must parse as an int and must not be negative, or -1 is returned.
            if (!int.TryParse(jobIndex, out result))
            {
                return -1;
            }
            if (result < 0)
            {
                return -1;
            }

            // flag records whether the job itself appears in its group. A group that does not
            // contain the job is rejected with -1.
            bool flag = false;
            int[] intJobGroup = new int[jobGroup.Length];
            // Every entry must parse as a non-negative int. The first bad entry returns -1 at
            // once, before membership or the minimum is checked.
            for (int i = 0; i < jobGroup.Length; ++i)
            {
                if (!int.TryParse(jobGroup[i], out intJobGroup[i]))
                {
                    return -1;
                }
                if (intJobGroup[i] < 0)
                {
                    return -1;
                }
                if (intJobGroup[i] == result)
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                return -1;
            }

            // The comparison uses <=, so a job equal to the group minimum counts as the start. For
            // example, job 5 in group 5,7,9 gives 1, job 7 gives 0, and job 4 gives -1 because it
            // is not a member.
            if (result <= intJobGroup.Min())
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// メンテナンス情報DBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="mainteInfo">メンテナンス情報</param>
        /// <param name="sendCommand">メンテナンス情報DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeMaintenanceInfo(string serialNumber, CMaintenanceInfo mainteInfo, out string sendCommand, DateTime update)
        {
            sendCommand = null;

            if (mainteInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "MaintenanceInfo Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            // HeadTemperature and HeadMaintenanceHistory are read without null checks. Any
            // exception thrown while building is logged and rethrown, so this builder can throw
            // instead of returning an error code.
            try
            {
                // Temperatures at or below -280 and negative counts become null. For example, Max
                // -280 becomes null while Min 25 becomes "25".
                string[] rawData = new string[]{ serialNumber,
                                                 mainteInfo.MainFirmwareVersion,
                                                 mainteInfo.HeadTemperature.Max <= -280 ? null : mainteInfo.HeadTemperature.Max.ToString(),
                                                 mainteInfo.HeadTemperature.Min <= -280 ? null : mainteInfo.HeadTemperature.Min.ToString(),
                                                 mainteInfo.HeadMaintenanceHistory.TimesLast7days < 0 ? null : mainteInfo.HeadMaintenanceHistory.TimesLast7days.ToString(),
                                                 mainteInfo.HeadMaintenanceHistory.TimesLast30days < 0 ? null : mainteInfo.HeadMaintenanceHistory.TimesLast30days.ToString(),
                                                 mainteInfo.HeadMaintenanceHistory.TotalMaintenanceTimes < 0 ? null : mainteInfo.HeadMaintenanceHistory.TotalMaintenanceTimes.ToString(),
                                                 update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                if (!DBDataFormatMaintenanceInfo.CheckNullAcceptable(rawData))
                {
                    LogManager.OutputLogE("Connector.MakeMaintenanceInfo", "Some necessary value is null in DBDataFormatMaintenanceInfo.", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }

                // The null checks passed, so the only remaining failure is a null result from the
                // format class, reported as ERROR_PARSE_DATA.
                sendCommand = DBDataFormatMaintenanceInfo.MakeInsertQuery(rawData);
                if (sendCommand == null)
                {
                    LogManager.OutputLogF("Connector.MakeMaintenanceInfo", "Failed to MakeInsertQuery().", LogLevel.ERROR);
                    return ERROR_PARSE_DATA;
                }
            }
            catch (Exception)
            {
                LogManager.OutputLogE("Connector.MakeMaintenanceInfo", "Some necessary value is null in MakeMaintenanceInfo", LogLevel.INFO);
                // The rethrow keeps the original exception and stack trace for the caller.
                throw;
            }

            return SUCCESS;
        }

        /// <summary>
        /// FW更新情報DBに登録するデータを作成する処理を行う。
        /// </summary>
        /// <param name="serialNumber">装置のシリアル番号</param>
        /// <param name="fwUpdateInfo">ファームウェア更新情報</param>
        /// <param name="sendCommand">FW更新情報DBに登録するデータ</param>
        /// <param name="update">更新登録する時刻</param>
        /// <returns>Gateway.DB.Connector.戻り値</returns>
        private int MakeFWUpdateInfo(string serialNumber, CFirmwareUpdateInfo[] fwUpdateInfo, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> sendSqlCommand = new List<string>();

            // A null array is an error, but an empty one gives an empty command array and SUCCESS.
            if (fwUpdateInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "FWUpdateInfo Object is null.", LogLevel.INFO);
                return ERROR_PARAM_STRUCT;
            }

            for (int i = 0; i < fwUpdateInfo.Length; ++i)
            {
                // This is an exact string comparison with "0". Matching entries are skipped
                // silently and produce no row.
                if (fwUpdateInfo[i].UpdatedVersion == "0")
                {
                    continue;
                }

                string[] tmpData = new string[]{ serialNumber,
                                            fwUpdateInfo[i].ComponentName,
                                            fwUpdateInfo[i].FirmwareUpdateDateTime,
                                            fwUpdateInfo[i].UpdatedVersion,
                                            update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // The null check comes before the date check. The first failing entry stops the
                // loop with ERROR_PARAM_STRUCT, and rows from earlier entries are dropped.
                if (!DBDataFormatFWUpdateInfo.CheckNullAcceptable(tmpData))
                {
                    LogManager.OutputLogE("Connector.MakeFWUpdateInfo", "Some necessary value is null in DBDataFormatFWUpdateInfo.", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }
                if (!DBDataFormatFWUpdateInfo.CheckValueDefinition(fwUpdateInfo[i].FirmwareUpdateDateTime))
                {
                    LogManager.OutputLogE("Connector.MakeFWUpdateInfo", "FirmwareUpdateDateTime is invalide in DBDataFormatFWUpdateInfo.", LogLevel.INFO);
                    return ERROR_PARAM_STRUCT;
                }

                sendSqlCommand.Add(DBDataFormatFWUpdateInfo.MakeInsertQuery(tmpData));
            }

            // If every entry was skipped, the result is an empty array and the method still
            // returns SUCCESS.
            sendCommand = sendSqlCommand.ToArray();

            if (sendCommand == null)
            {
                LogManager.OutputLogF("Connector.MakeComponentFWVersion", "Failed to MakeInsertQuery().", LogLevel.ERROR);
                return ERROR_PARSE_DATA;
            }

            return SUCCESS;
        }
    }
}
