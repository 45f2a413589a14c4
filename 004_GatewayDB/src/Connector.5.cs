/*
 * Builds SQL statement text for the gateway's Firebird tables from device data objects, and reads
 * small reference tables on demand. Each Make* method checks its input and lays the values out as
 * a string array in column order. It then validates the array through the matching DBDataFormat
 * class and hands back one or more statements through an out parameter, with a status code from
 * the constants below. The statements are only built here, not run. ConvertColorNameToID and
 * SelectValidStatusCode open a connection from _fbStringBuilder with the same retry loop and cache
 * what they read in instance fields, so later calls skip the database.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;
using Gateway.CommonLib;
using Gateway.Json;
using Gateway.Log;

namespace Gateway.DB
{
    /// <summary>
    /// DB操作で外から呼び出すメソッドを提供する
    /// </summary>
    public partial class Connector
    {
        public static readonly string DB_APP_DIR = "UV Flatbed Controller Gateway";
        public static readonly string DB_FILE_NAME = "gateway.FDB";
        public static readonly string DB_FILE_NAME_OLD_VER = "GATEWAY_old.FDB";
        public static readonly string DB_VERSION_LATEST = "1.2.0.0";
        public static readonly string DB_VERSION_KEY = "DB Version";

        /// <summary>
        /// Layouts accepted by ParseExact in CompareISO8601DateTime and
        /// DBDataFormat.CheckDateTimeDefinition: a compact date and time separated by T, ending
        /// either in a numeric offset or in Z; a string matching neither fails to parse.
        /// </summary>
        public static readonly string[] ISO8601DateTimeFormats = {
            "yyyyMMddTHHmmsszzz",   // デバイス個体ローカルタイムの形式
            "yyyyMMddTHHmmssZ",     // オフセットが無い場合の形式
            };

        private static readonly string OFFLINE_STATUS_CODE = "-99999";
        /// <summary>
        /// Status codes for the methods here: 0 is success, -1 to -99 are errors and -100 and below
        /// are warnings. Every failure is negative, which lets the ink builders treat any inkId
        /// below zero as missing.
        /// </summary>
        public static readonly int SUCCESS = 0;
        public static readonly int ERROR_PARAM = -1;
        public static readonly int ERROR_BEFORE_INIT = -2;
        public static readonly int ERROR_PARAM_STRUCT = -3;
        public static readonly int ERROR_NOT_REGISTERED_SERIAL = -4;
        public static readonly int ERROR_NO_DATA = -5;
        public static readonly int ERROR_DB_CREATE = -10;
        public static readonly int ERROR_TABLE_CREATE = -11;
        public static readonly int ERROR_INSERT_OR_UPDATE = -12;
        public static readonly int ERROR_SELECT = -13;
        public static readonly int ERROR_DELETE_LIMIT_OVER_ITEM = -14;
        public static readonly int ERROR_PARSE_DATA = -50;
        public static readonly int ERROR_FATAL = -99;
        public static readonly int WARNING_INSERT_DATA_IS_OLDER = -100;
        public static readonly int WARNING_DB_OPEN = -101;
        public static readonly int WARNING_DIFFERENT_SERIAL_NUMBER = -102;
        /// <summary>
        /// Opening is tried up to 40 times with a 250 ms sleep after each DbException, so a
        /// database that keeps refusing is waited on for about 10 seconds before WARNING_DB_OPEN is
        /// returned.
        /// </summary>
        private static readonly int OPEN_WAIT_INTERVAL = 250;
        private static readonly int OPEN_WAIT_RETRY = 40;

        #region 内部メソッド

        /// <summary>
        /// Builds one insert per usable spare-parts entry. Entries with no component name or change
        /// time, or whose name is not a key of _sparePartsIdTable, are logged and skipped. An entry
        /// that fails the null or date check ends the whole call with ERROR_PARAM_STRUCT and leaves
        /// sendCommand null. An empty array, or one whose entries are all skipped, still returns
        /// SUCCESS with an empty command array.
        /// </summary>
        private int MakeSparePartsInfo(string serialNumber, CSparePartsInfo[] sparePartsInfo, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> commandList = new List<string>();
            if (sparePartsInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "SparePartsInfo Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            for (int i = 0; i < sparePartsInfo.Length; i++)
            {
                if (string.IsNullOrEmpty(sparePartsInfo[i].RelateComponentName) || string.IsNullOrEmpty(sparePartsInfo[i].ChangedDateTime))
                {
                    LogManager.OutputLogW(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Skip invalid spare parts info. Name<" + sparePartsInfo[i].RelateComponentName + ">", LogLevel.WARNING);
                    continue;
                }
                // GWサプライIDへ変換
                string gwSupplyId = "";
                // The component name is translated to the gateway supply ID through
                // _sparePartsIdTable before anything is built.
                if (_sparePartsIdTable.ContainsKey(sparePartsInfo[i].RelateComponentName) == false)
                {
                    LogManager.OutputLogW(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Not registered spare parts info. Name<" + sparePartsInfo[i].RelateComponentName + ">", LogLevel.WARNING);
                    continue;
                }
                gwSupplyId = _sparePartsIdTable[sparePartsInfo[i].RelateComponentName];
                // Slot order is supply ID, change time, serial, name, dedicated ID, recommended
                // exchange value, unit, reason, two fixed values and the update stamp in
                // yyyy-MM-dd HH:mm:ss.fff. A RecommendedExchangeValue of -1 or above is written as
                // its text, for example 5000 becomes "5000"; anything below -1 becomes null.
                var data = new[] {
                    gwSupplyId,
                    sparePartsInfo[i].ChangedDateTime,
                    serialNumber,
                    sparePartsInfo[i].RelateComponentName,
                    sparePartsInfo[i].DedicatedID,
                    (sparePartsInfo[i].RecommendedExchangeValue < -1) ? null : sparePartsInfo[i].RecommendedExchangeValue.ToString(),
                    sparePartsInfo[i].ExchangeValueUnit,
                    sparePartsInfo[i].Reason,
                    "0",
                    "",
                    update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // Check data value
                if (DBDataFormatSparePartsInfo.CheckNullAcceptable(data) == false)
                {
                    LogManager.OutputLogE("Connector.MakeSparePartsInfo", "Some necessary value is null in DBDataFormatSparePartsInfo.", LogLevel.ERROR);
                    return ERROR_PARAM_STRUCT;
                }
                // Only the change time goes through the value check; the other strings are passed
                // on as given.
                if (DBDataFormatSparePartsInfo.CheckValueDefinition(sparePartsInfo[i].ChangedDateTime) == false)
                {
                    LogManager.OutputLogE("Connector.MakeSparePartsInfo", "ChangedDateTime is invalid in DBDataFormatSparePartsInfo.", LogLevel.ERROR);
                    return ERROR_PARAM_STRUCT;
                }
                // Make query
                commandList.Add(DBDataFormatSparePartsInfo.MakeInsertQuery(data));
            }
            // Statements come back in input order, one per accepted entry.
            sendCommand = commandList.ToArray();
            if (sendCommand == null)
            {
                LogManager.OutputLogF("Connector.MakeSparePartsInfo", "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Builds a single insert for one head-cleaning event, using the same null and time checks
        /// as the spare-parts path. A null object gives ERROR_PARAM_STRUCT and leaves sendCommand
        /// null.
        /// </summary>
        private int MakeHeadCleaningInfo(string serialNumber, CHeadCleaning headCleaningInfo, out string sendCommand, DateTime update)
        {
            sendCommand = null;
            if (headCleaningInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "HeadCleaningInfo Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // The first slot is left null for the table's own ID. DBDataFormat.CheckNullAcceptable
            // starts checking at index 1, and DBDataFormat.MakeInsertQuery leaves null values out
            // of the column list.
            var data = new[]{
                null,
                serialNumber,
                headCleaningInfo.CleaningDateTime,
                update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
            // Check data value
            if (DBDataFormatHeadCleaningInfo.CheckNullAcceptable(data) == false)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Some necessary value is null in " + MethodInfo.GetCurrentMethod().Name, LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // A cleaning time that fails the value check rejects the record with
            // ERROR_PARAM_STRUCT and no statement.
            if (DBDataFormatHeadCleaningInfo.CheckValueDefinition(headCleaningInfo.CleaningDateTime) == false)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "CleaningDateTime is invalid in " + MethodInfo.GetCurrentMethod().Name, LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // Make query
            sendCommand = DBDataFormatHeadCleaningInfo.MakeInsertQuery(data);
            if (sendCommand == null)
            {
                LogManager.OutputLogF("Connector.MakeHeadCleaningInfo", "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Builds one usage-info statement from the device counters. It changes the caller's
        /// CUsageInfo in place before reading it: date fields holding "0" become null, and a
        /// TotalPrintTime of "0" becomes "0:0". The object keeps those changes after the call
        /// returns.
        /// </summary>
        private int MakeUsageInfo(string serialNumber, CUsageInfo usageInfo, out string sendCommand, DateTime update)
        {
            sendCommand = null;
            if (usageInfo == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "UsageInfo Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // These rewrites must come before the data array and CheckValueDefinition, so both see
            // null instead of the placeholder "0".
            if (usageInfo.FirstBootDateTime == "0")
            {
                usageInfo.FirstBootDateTime = null;
            }
            if (usageInfo.BootDateTime == "0")
            {
                usageInfo.BootDateTime = null;
            }
            if (usageInfo.LastPrintedDateTime == "0")
            {
                usageInfo.LastPrintedDateTime = null;
            }
            if (usageInfo.FirstPrintedDateTime == "0")
            {
                usageInfo.FirstPrintedDateTime = null;
            }
            if (usageInfo.TotalPrintTime == "0")
            {
                usageInfo.TotalPrintTime = "0:0";
            }
            // A negative counter means no value and is stored as null; for example,
            // HDDFreeCapacity -1 becomes null while 0 becomes "0". Numbers are written with
            // ToString() and no format provider. A fixed "0" slot and the update stamp close the
            // row.
            var data = new[]{
                serialNumber,
                usageInfo.OSNameControllerPC,
                (usageInfo.HDDFreeCapacity < 0) ? null : usageInfo.HDDFreeCapacity.ToString(),
                usageInfo.FirstBootDateTime,
                usageInfo.BootDateTime,
                usageInfo.SelectedLanguage,
                usageInfo.LastPrintedDateTime,
                usageInfo.FirstPrintedDateTime,
                (usageInfo.TotalEnergizedTime < 0) ? null : usageInfo.TotalEnergizedTime.ToString(),
                (usageInfo.TotalThroughputByImagePrinting < 0) ? null : usageInfo.TotalThroughputByImagePrinting.ToString(),
                usageInfo.TotalPrintTime,
                (usageInfo.TotalPrintedArea_m2 < 0) ? null : usageInfo.TotalPrintedArea_m2.ToString(),
                (usageInfo.TotalPrintedAreaWhite < 0) ? null : usageInfo.TotalPrintedAreaWhite.ToString(),
                (usageInfo.TotalPrintedAreaVarnish < 0) ? null : usageInfo.TotalPrintedAreaVarnish.ToString(),
                (usageInfo.TotalPrintedLast30days < 0) ? null : usageInfo.TotalPrintedLast30days.ToString(),
                (usageInfo.TotalPrintedLast60days < 0) ? null : usageInfo.TotalPrintedLast60days.ToString(),
                (usageInfo.BootCount < 0) ? null : usageInfo.BootCount.ToString(),
                (usageInfo.TotalCRPasses < 0) ? null : usageInfo.TotalCRPasses.ToString(),
                (usageInfo.TotalCRDistance < 0) ? null : usageInfo.TotalCRDistance.ToString(),
                (usageInfo.TotalGantryDistance < 0) ? null : usageInfo.TotalGantryDistance.ToString(),
                "0",
                update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
            // Check data value
            if (DBDataFormatUsageInfo.CheckNullAcceptable(data) == false)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Some necessary value is null in " + MethodInfo.GetCurrentMethod().Name, LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // All four date fields and the print time are validated together, and one bad value
            // rejects the whole record.
            if (DBDataFormatUsageInfo.CheckValueDefinition(
                usageInfo.FirstBootDateTime,
                usageInfo.BootDateTime,
                usageInfo.LastPrintedDateTime,
                usageInfo.FirstPrintedDateTime,
                usageInfo.TotalPrintTime) == false)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Some datetime value is invalid in " + MethodInfo.GetCurrentMethod().Name, LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            // Make query
            sendCommand = DBDataFormatUsageInfo.MakeInsertQuery(data);
            if (sendCommand == null)
            {
                LogManager.OutputLogF("Connector.MakeUsageInfo", "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Builds one insert per ink colour from the total ink counters. Each colour name goes
        /// through ConvertColorNameToID, whose first successful use reads the INK_COLOR table. Any
        /// failure there, including -1 for an unknown name or a database error code, is negative
        /// and becomes a null ink ID slot. The first entry that fails the null check ends the call
        /// with ERROR_PARAM_STRUCT and no statements.
        /// </summary>
        private int MakeTotalInkConsumption(string serialNumber, CInkUsage[] totalInkConsumption, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> commandList = new List<string>();
            if (totalInkConsumption == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "TotalInkConsumtion Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            for (int i = 0; i < totalInkConsumption.Length; i++)
            {
                var inkId = ConvertColorNameToID(totalInkConsumption[i].InkID);
                // Dot counts and ink usage follow the usage-counter rule: a negative value means
                // unknown and is sent as null.
                var data = new[]{
                    serialNumber,
                    (inkId < 0) ? null : inkId.ToString(),
                    (totalInkConsumption[i].SDotCount < 0) ? null : totalInkConsumption[i].SDotCount.ToString(),
                    (totalInkConsumption[i].MDotCount < 0) ? null : totalInkConsumption[i].MDotCount.ToString(),
                    (totalInkConsumption[i].LDotCount < 0) ? null : totalInkConsumption[i].LDotCount.ToString(),
                    (totalInkConsumption[i].InkUsage < 0) ? null : totalInkConsumption[i].InkUsage.ToString(),
                    update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // Check data value
                if (DBDataFormatTotalInkConsumption.CheckNullAcceptable(data) == false)
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Some necessary value is null in DBDataFormatTotalInkConsumtion(INK_ID: "
                        + totalInkConsumption[i].InkID + ").", LogLevel.ERROR);
                    return ERROR_PARAM_STRUCT;
                }
                // Make query
                commandList.Add(DBDataFormatTotalInkConsumption.MakeInsertQuery(data));
            }
            sendCommand = commandList.ToArray();
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Same construction as MakeTotalInkConsumption for the flushing counters, with the
        /// statements built by DBDataFormatTotalFlushingInkConsumption in input order.
        /// </summary>
        private int MakeTotalFlushingInkConsumption(string serialNumber, CInkUsage[] totalInkConsumption, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> commandList = new List<string>();
            if (totalInkConsumption == null)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "TotalFlushingInkConsumption Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            for (int i = 0; i < totalInkConsumption.Length; i++)
            {
                var inkId = ConvertColorNameToID(totalInkConsumption[i].InkID);
                var data = new[]{
                    serialNumber,
                    (inkId < 0) ? null : inkId.ToString(),
                    (totalInkConsumption[i].SDotCount < 0) ? null : totalInkConsumption[i].SDotCount.ToString(),
                    (totalInkConsumption[i].MDotCount < 0) ? null : totalInkConsumption[i].MDotCount.ToString(),
                    (totalInkConsumption[i].LDotCount < 0) ? null : totalInkConsumption[i].LDotCount.ToString(),
                    (totalInkConsumption[i].InkUsage < 0) ? null : totalInkConsumption[i].InkUsage.ToString(),
                    update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // Check data value
                if (DBDataFormatTotalInkConsumption.CheckNullAcceptable(data) == false)
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Some necessary value is null in DBDataFormatTotalFlushingInkConsumption(INK_ID: "
                        + totalInkConsumption[i].InkID + ").", LogLevel.ERROR);
                    return ERROR_PARAM_STRUCT;
                }
                // Make query
                commandList.Add(DBDataFormatTotalFlushingInkConsumption.MakeInsertQuery(data));
            }
            sendCommand = commandList.ToArray();
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Turns each key/value pair into an UPDATE OR INSERT on snmp_system_info. The first two
        /// names in DBDataFormatSnmpSystemInfo.TableColumnDef serve as the key and value columns. A
        /// null or empty dictionary gives ERROR_PARAM_STRUCT.
        /// </summary>
        private int MakeSnmpSystemCommand(Dictionary<string, string> updateOrInsertData, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> commandList = new List<string>();
            if (updateOrInsertData == null || updateOrInsertData.Count <= 0)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            var colmnDef = DBDataFormatSnmpSystemInfo.TableColumnDef;
            foreach (var kvp in updateOrInsertData)
            {
                // Values are quoted inline with each single quote doubled and null treated as
                // empty, so the key a'b becomes 'a''b'. The dictionary's enumeration order sets
                // the statement order.
                commandList.Add("UPDATE OR INSERT INTO snmp_system_info ("
                    + colmnDef[0].Item1
                    + ","
                    + colmnDef[1].Item1
                    + ") VALUES ("
                    + "'" + (kvp.Key ?? "").Replace("'", "''") + "'"
                    + ", '" + (kvp.Value ?? "").Replace("'", "''") + "'"
                    + ")");
            }
            sendCommand = commandList.ToArray();
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Handles counter updates, and media_info_update_count is the only key it accepts. The
        /// serial number is read first, and an empty serial gives ERROR_NOT_REGISTERED_SERIAL. Any
        /// other key, or a value that is not an integer, returns ERROR_PARAM at once and drops the
        /// statements already built for earlier keys.
        /// </summary>
        private int MakeCounterCommand(Dictionary<string, string> updateOrInsertData, out string[] sendCommand, DateTime update)
        {
            sendCommand = null;
            List<string> commandList = new List<string>();
            if (updateOrInsertData == null || updateOrInsertData.Count <= 0)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            string serialNumber = null;
            // Only the out value of ReadSerialNumber is used; an empty or null serial stops the
            // call.
            ReadSerialNumber(out serialNumber);
            if (string.IsNullOrEmpty(serialNumber))
            {
                return ERROR_NOT_REGISTERED_SERIAL;
            }
            foreach (var kvp in updateOrInsertData)
            {
                if (kvp.Key == "media_info_update_count")
                {
                    long counterValue;
                    // Parsing uses the invariant culture and integer style, so "120" and "-5" are
                    // accepted while "1,200" or "12.0" are rejected.
                    if (long.TryParse(kvp.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out counterValue) == false)
                    {
                        return ERROR_PARAM;
                    }
                    // For a value of 120 this adds two statements in this order: an upsert of the
                    // serial's usage_info row with media_info_update_count 120, then a restart of
                    // seq_media_set_counter at 120.
                    commandList.Add("UPDATE OR INSERT INTO usage_info (serial_number, media_info_update_count)"
                        + " VALUES ('" + serialNumber.Replace("'", "''") + "'," + counterValue.ToString(CultureInfo.InvariantCulture) + ")");
                    commandList.Add("ALTER SEQUENCE seq_media_set_counter RESTART WITH " + counterValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    return ERROR_PARAM;
                }
            }
            sendCommand = commandList.ToArray();
            if (sendCommand == null)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Failed to MakeInsertQuery().", LogLevel.FATAL);
                return ERROR_PARSE_DATA;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Builds one setting-info statement for the registered serial from the media_id and
        /// media_setting entries; any other keys in the dictionary are ignored. Unlike the other
        /// collection builders, it returns a single string.
        /// </summary>
        private int MakeSettingInfoCommand(Dictionary<string, string> updateOrInsertData, out string sendCommand, DateTime update)
        {
            sendCommand = null;
            var commandList = new List<string>();
            if (updateOrInsertData == null || updateOrInsertData.Count <= 0)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "Object is null.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            string serialNumber = null;
            ReadSerialNumber(out serialNumber);
            if (string.IsNullOrEmpty(serialNumber))
            {
                return ERROR_NOT_REGISTERED_SERIAL;
            }
            try
            {
                var data = new[]{
                    serialNumber,
                    updateOrInsertData["media_id"],
                    updateOrInsertData["media_setting"],
                    update.ToString("yyyy-MM-dd HH:mm:ss.fff") };
                // Check data value
                if (DBDataFormatSettingInfo.CheckNullAcceptable(data) == false)
                {
                    LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Some necessary value is null in DBDataFormatSettingInfo.", LogLevel.ERROR);
                    return ERROR_PARAM_STRUCT;
                }
                // Make query
                sendCommand = DBDataFormatSettingInfo.MakeInsertQuery(data);
                if (sendCommand == null)
                {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        "Failed to MakeInsertQuery().", LogLevel.FATAL);
                    return ERROR_PARSE_DATA;
                }
            }
            catch (KeyNotFoundException)
            {
                // A missing media_id or media_setting key raises KeyNotFoundException from the
                // indexer and is reported as ERROR_PARAM_STRUCT.
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                    "\"media_id\" and \"media_setting\" are required.", LogLevel.ERROR);
                return ERROR_PARAM_STRUCT;
            }
            catch (Exception e)
            {
                // Any other exception raised while building becomes ERROR_FATAL.
                LogManager.OutputLogE(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message, LogLevel.FATAL);
                return ERROR_FATAL;
            }
            return SUCCESS;
        }


        /// <summary>
        /// Returns true when date_1 is at or before date_2. Both strings must match one of
        /// ISO8601DateTimeFormats, or ParseExact throws and the exception reaches the caller,
        /// because nothing here catches it.
        /// </summary>
        bool CompareISO8601DateTime(string date_1, string date_2)
        {
            var t1 = new DateTime(0);
            var t2 = new DateTime(0);
            t1 = DateTime.ParseExact(date_1, ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
            t2 = DateTime.ParseExact(date_2, ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
            return t1 <= t2;
        }

        /// <summary>
        /// Dbから読みだしたInk情報（色名）をInkID情報に変換する
        /// </summary>
        /// <param name="colorName">Ink color name</param>
        /// <returns>Ink color id</returns>
        private int ConvertColorNameToID(string colorName)
        {
            // Returns ERROR_BEFORE_INIT (-2) until _fbStringBuilder is set and ERROR_PARAM (-1)
            // for a blank name; every result below zero is an error or a miss.
            if (_fbStringBuilder == null)
            {
                return ERROR_BEFORE_INIT;
            }
            if (string.IsNullOrWhiteSpace(colorName))
            {
                return ERROR_PARAM;
            }
            if (_colorNameDictionary == null)
            {
                // The table is kept only once it has been read whole, so a failed read is tried
                // again on the next lookup.
                var colorNameDictionary = new Dictionary<string, int>();

                // A fresh connection is opened for this single read and closed in finally, and the
                // using blocks dispose the connection and the command on every return path.
                using (var fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
                using (var fbCommand = fbConnection.CreateCommand())
                {
                    bool isOpened = false;
                    // Only DbException is retried, after a 250 ms pause; any other exception ends
                    // the lookup with ERROR_FATAL at once. After 40 refused attempts the call
                    // returns WARNING_DB_OPEN and the cache stays unset.
                    for (int i = 0; i < OPEN_WAIT_RETRY; i++)
                    {
                        try
                        {
                            fbConnection.Open();
                            isOpened = true;
                            break;
                        }
                        catch (DbException)
                        {
                            // Retryable
                            System.Threading.Thread.Sleep(OPEN_WAIT_INTERVAL);
                            continue; // retry
                        }
                        catch (Exception e)
                        {
                            LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                                "DB Open Exception: " + e.Message, LogLevel.WARNING);
                            return ERROR_FATAL;
                        }
                    }
                    if (isOpened == false)
                    {
                        return WARNING_DB_OPEN;
                    }

                    try
                    {
                        fbCommand.CommandText = "SELECT ink_color_name, ink_id FROM INK_COLOR";
                        using (var reader = fbCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Dictionary.Add throws on a repeated colour name, and GetString
                                // or GetInt32 throw on a NULL column. Either way the catch below
                                // returns ERROR_SELECT and the cache stays unset.
                                colorNameDictionary.Add(reader.GetString(0), reader.GetInt32(1));
                            }
                        }
                        _colorNameDictionary = colorNameDictionary;
                    }
                    catch (Exception e)
                    {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                            e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
                        return ERROR_SELECT;
                    }
                    finally
                    {
                        fbConnection.Close();
                    }
                }
            }
            // The dictionary uses the default case-sensitive ordinal comparison, so "Black" and
            // "black" are different names.
            if (_colorNameDictionary.ContainsKey(colorName))
            {
                return _colorNameDictionary[colorName];
            }
            else
            {
                // A name missing from the table returns -1, the same value as ERROR_PARAM.
                return -1;
            }
        }

        /// <summary>
        /// Restarts the offline check timer as a one-shot that fires once after _dueTime and then
        /// waits to be reset again; it does nothing if the timer has not been created.
        /// </summary>
        private void ResetOfflineCheckTimer()
        {
            if (_offlineCheckTimer == null)
            {
                return;
            }
            _offlineCheckTimer.Change(_dueTime, System.Threading.Timeout.Infinite);
        }
        #endregion

        /// <summary>
        /// Loads every IMGW_ERROR_CODE from STATUS_CONVERT into _convertTableList the first time it
        /// succeeds, and later calls return SUCCESS without touching the database. A failed open or
        /// read returns its code and leaves the list unset, so the next call tries again.
        /// </summary>
        private int SelectValidStatusCode()
        {
            if (_fbStringBuilder == null)
            {
                return ERROR_BEFORE_INIT;
            }
            if (_convertTableList != null)
            {
                return SUCCESS;
            }
            // Rows are collected in a local list and stored in _convertTableList only once the
            // read has finished without error, so a failure part-way never leaves a partial list
            // cached.
            List<string> tmpList = new List<string>();

            using (var fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
            using (var fbCommand = fbConnection.CreateCommand())
            {
                bool isOpened = false;
                // Same open-retry loop as ConvertColorNameToID: up to 40 attempts 250 ms apart on
                // DbException, and immediate ERROR_FATAL on any other exception.
                for (int i = 0; i < OPEN_WAIT_RETRY; i++)
                {
                    try
                    {
                        fbConnection.Open();
                        isOpened = true;
                        break;
                    }
                    catch (DbException)
                    {
                        // Retryable
                        System.Threading.Thread.Sleep(OPEN_WAIT_INTERVAL);
                        continue; // retry
                    }
                    catch (Exception e)
                    {
                        LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                            "DB Open Exception: " + e.Message, LogLevel.WARNING);
                        return ERROR_FATAL;
                    }
                }
                if (isOpened == false)
                {
                    return WARNING_DB_OPEN;
                }
                try
                {
                    fbCommand.CommandText = "SELECT IMGW_ERROR_CODE FROM STATUS_CONVERT ";
                    using (var reader = fbCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Duplicate codes are kept as read, and row order is whatever the
                            // query returns, since it has no ORDER BY.
                            tmpList.Add(reader.GetString(0));
                        }
                    }
                }
                catch (Exception e)
                {
                    LogManager.OutputLogF(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
                        e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
                    return ERROR_SELECT;
                }
                finally
                {
                    fbConnection.Close();
                }
            }
            _convertTableList = tmpList;
            return SUCCESS;
        }
    }
}
