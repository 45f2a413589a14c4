/*
 * Runs Connector against a new embedded Firebird database file per test. The constructor creates
 * the file in the temp folder under a unique name and registers the valid parts, and Dispose
 * deletes it. Gateway messages go from sample text through JsonAnalyzer.Parse into a
 * GatewayJsonStruct and then into Connector.InsertOrUpdate, while Count and Select read rows back
 * per GatewayTable. Execute goes around Connector with raw SQL on its own connection to age or
 * break the database between calls. The assembly attribute turns off parallel runs for the whole
 * test assembly, whose tests share the agent's config, log and dump folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gateway.DB;
using FirebirdSql.Data.FirebirdClient;
using Gateway.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Jobs 12-14: gateway messages parsed and stored in a new database, system tables, reads and housekeeping.
    /// </summary>
    public class GatewayDbTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own database file.
        /// </summary>
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "gw_" + Guid.NewGuid().ToString("N") + ".FDB");
        private readonly Connector _connector = new Connector();

        /// <summary>
        /// Asserts the parse first, so a broken sample fails here rather than at the insert.
        /// </summary>
        public static GatewayJsonStruct Parse(string json)
        {
            var analyzer = new JsonAnalyzer();
            Assert.Equal(JsonAnalyzer.SUCCESS, analyzer.Parse(json, false));
            return analyzer.GetJsonStructData();
        }

        public static string Sample(string name)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", name));
        }

        public GatewayDbTests()
        {
            // Init on a path with no file builds the database;
            // NewDatabaseGetsSchemaAndSeedRowsAndReopens checks what it leaves.
            Assert.Equal(Connector.SUCCESS, _connector.Init("admin", "", _dbPath));
            // Part names with the codes Connector accepts; the spare-part row counts below come
            // from the samples with this list in place.
            _connector.SetValidPartsList(new Dictionary<string, string> { { "Feed Roller", "B1" }, { "Wiper Blade", "U01" } });
        }

        public void Dispose()
        {
            File.Delete(_dbPath);
        }

        /// <summary>
        /// The first stored message registers the device serial, which
        /// SystemTablesAreWrittenAndRead shows system writes need.
        /// </summary>
        private void StoreSamples()
        {
            foreach (var name in new[] { "01_status.json", "02_job.json", "03_maintenance.json" })
            {
                Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdate(Parse(Sample(name)), DateTime.Now));
            }
        }

        private int Count(GatewayTable table)
        {
            DBDataFormat[] rows;
            Assert.Equal(Connector.SUCCESS, _connector.Select(table, out rows));
            return rows.Length;
        }

        [Fact]
        public void NewDatabaseGetsSchemaAndSeedRowsAndReopens()
        {
            string version;
            // A new database carries the latest schema version, ten ink colours and more than 200
            // status conversion rows.
            Assert.Equal(Connector.SUCCESS, _connector.GetDBVersion(out version));
            Assert.Equal(Connector.DB_VERSION_LATEST, version);
            Assert.Equal(10, Count(GatewayTable.ink_color));
            Assert.True(Count(GatewayTable.status_convert) > 200);

            var reopened = new Connector();
            // The fourth argument, false, is the one difference from the constructor's Init;
            // reopening must succeed and still report a version.
            Assert.Equal(Connector.SUCCESS, reopened.Init("admin", "", _dbPath, false));
            Assert.Equal(Connector.SUCCESS, reopened.GetDBVersion(out version));
        }

        [Fact]
        public void MessagesAreStoredInTheirTables()
        {
            StoreSamples();

            string serial;
            _connector.ReadSerialNumber(out serial);
            Assert.Equal("X7SN000123", serial);
            // Tables that get one row per message.
            foreach (var table in new[] { GatewayTable.status_info, GatewayTable.status_message_info, GatewayTable.maintenance_info,
                                          GatewayTable.head_cleaning_info, GatewayTable.temperature_history, GatewayTable.usage_info, GatewayTable.job_info })
            {
                Assert.Equal(1, Count(table));
            }
            // Tables that get one row per item of a message, so these counts follow the samples'
            // contents.
            Assert.Equal(4, Count(GatewayTable.spare_parts_info));
            Assert.Equal(2, Count(GatewayTable.firmware_update_info));
            Assert.Equal(10, Count(GatewayTable.job_ink_usage));
            Assert.Equal(10, Count(GatewayTable.job_total_ink_usage));
            Assert.Equal(10, Count(GatewayTable.total_flushing_consumption));
            Assert.Equal(2, Count(GatewayTable.total_ink_consumption));

            DBDataFormat[] messages;
            _connector.Select(GatewayTable.status_message_info, out messages);
            string details = null;
            Assert.True(messages[0].FindValue("STATUS_DETAILS", ref details));
            Assert.Equal("Printing the job's pages", details);

            // temperature_history keeps the average of the valid head readings (30..33).
            DBDataFormat[] temperature;
            _connector.Select(GatewayTable.temperature_history, out temperature);
            int headTemperature = 0;
            Assert.True(temperature[0].FindValue("HEAD_TEMPERATURE", ref headTemperature));
            Assert.Equal(31, headTemperature);

            int? max, min;
            Assert.Equal(Connector.SUCCESS, _connector.ReadHeadMaxMinTemperature(out max, out min));
            Assert.Equal(46, max);
            Assert.Equal(19, min);

            // Each table's rows name their own table.
            DBDataFormat[] totals;
            _connector.Select(GatewayTable.job_total_ink_usage, out totals);
            Assert.Equal("JOB_TOTAL_INK_USAGE", totals[0].Table);
            _connector.Select(GatewayTable.total_flushing_consumption, out totals);
            Assert.Equal("TOTAL_FLUSHING_CONSUMPTION", totals[0].Table);

            // A later status whose code the convert table does not know still keeps its head temperature.
            string unknownCode = Sample("01_status.json").Replace("20261213T090000+0000", "20261213T100000+0000").Replace("\"StatusCode\": \"1\"", "\"StatusCode\": \"999999\"");
            Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdate(Parse(unknownCode), DateTime.Now));
            // Two temperature rows: the unknown code did not stop the insert.
            Assert.Equal(2, Count(GatewayTable.temperature_history));

            // A spare part sent without its counter keeps -1, not a reading of 0.
            string noCounter = Sample("03_maintenance.json").Replace("\"CounterValue\": 0, ", "");
            Assert.All(Parse(noCounter).MaintenanceInfo.SparePartsInfo, part => Assert.Equal(-1, part.CounterValue));
        }

        private int Execute(string sql, params object[] values)
        {
            // Pooling is off, so disposing the connection really closes it and Dispose can delete
            // the file afterwards.
            var builder = new FbConnectionStringBuilder { Database = _dbPath, UserID = "admin", ServerType = FbServerType.Embedded, ClientLibrary = "fbclient.dll", Pooling = false };
            using (var connection = new FbConnection(builder.ConnectionString))
            using (var command = new FbCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ColoursAreReadAgainAfterTheFirstReadFailed()
        {
            // Two inks of one name: the colour table cannot be read, and the job's inks are refused.
            Assert.Equal(1, Execute("UPDATE ink_color SET ink_color_name = @p0 WHERE ink_id = @p1", "Cyan", 1));
            Assert.NotEqual(Connector.SUCCESS, _connector.InsertOrUpdate(Parse(Sample("02_job.json")), DateTime.Now));
            // Puts the name back; the insert now succeeds only if Connector reads the colour table
            // again instead of keeping its failed first read.
            Assert.Equal(1, Execute("UPDATE ink_color SET ink_color_name = @p0 WHERE ink_id = @p1", "Magenta", 1));
            Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdate(Parse(Sample("02_job.json")), DateTime.Now));
            Assert.Equal(10, Count(GatewayTable.job_ink_usage));
        }

        [Fact]
        public void AnOlderDatabaseIsSetAsideOverTheCopyOfAnEarlierUpgrade()
        {
            // Writes an older version into db_system_info so the next Init sees an older database
            // and upgrades it.
            Assert.Equal(1, Execute("UPDATE db_system_info SET system_value = @p0 WHERE system_key = @p1", "1.1.0.0", Connector.DB_VERSION_KEY));
            string earlierCopy = Path.Combine(Path.GetDirectoryName(_dbPath), Connector.DB_FILE_NAME_OLD_VER);
            // A file already sits where the copy of the older database goes, so Init has to write
            // over it.
            File.WriteAllText(earlierCopy, "the copy of an earlier upgrade");
            try
            {
                var upgraded = new Connector();
                Assert.Equal(Connector.SUCCESS, upgraded.Init("admin", "", _dbPath));
                string version;
                Assert.Equal(Connector.SUCCESS, upgraded.GetDBVersion(out version));
                Assert.Equal(Connector.DB_VERSION_LATEST, version);
                // The text written above is gone, so the older database was set aside over it.
                Assert.NotEqual("the copy of an earlier upgrade", File.ReadAllText(earlierCopy));
            }
            finally
            {
                // The copy is removed even when an assert fails; the database file itself goes in
                // Dispose.
                File.Delete(earlierCopy);
            }
        }

        [Fact]
        public void OlderStatusDifferentSerialAndBadMessagesAreRefused()
        {
            StoreSamples();
            // The same status with an earlier occurred time than the stored one is refused with a
            // warning.
            string older = Sample("01_status.json").Replace("20261213T090000+0000", "20261213T080000+0000");
            Assert.Equal(Connector.WARNING_INSERT_DATA_IS_OLDER, _connector.InsertOrUpdate(Parse(older), DateTime.Now));
            // A job message from another serial.
            string otherSerial = Sample("02_job.json").Replace("X7SN000123", "OTHER");
            Assert.Equal(Connector.WARNING_DIFFERENT_SERIAL_NUMBER, _connector.InsertOrUpdate(Parse(otherSerial), DateTime.Now));

            var analyzer = new JsonAnalyzer();
            // Cut-off JSON fails to parse, while well-formed JSON without the gateway fields gets
            // a separate warning.
            Assert.Equal(JsonAnalyzer.WARNING_JSON_PARSE, analyzer.Parse("{ \"DeviceSpecificData\": ", false));
            Assert.Equal(JsonAnalyzer.WARNING_INVALID_GATEWAY_JSON_DATA, analyzer.Parse("{ \"DeviceSpecificData\": { \"Manufacturer\": \"M\", \"ModelName\": \"X\" } }", false));
        }

        [Fact]
        public void SystemTablesAreWrittenAndRead()
        {
            // Before any message is stored there is no registered serial, so system writes are
            // refused.
            Assert.Equal(Connector.ERROR_NOT_REGISTERED_SERIAL, _connector.InsertOrUpdateForSystem(GatewayTable.usage_info, new Dictionary<string, string> { { "media_info_update_count", "1" } }));
            StoreSamples();

            // The value contains a single quote and must read back unchanged.
            Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdateForSystem(GatewayTable.snmp_system_info, new Dictionary<string, string> { { "sysName", "printer's name" } }));
            Dictionary<string, string> system;
            Assert.Equal(Connector.SUCCESS, _connector.SelectForSystem(GatewayTable.snmp_system_info, out system));
            Assert.Equal("printer's name", system["sysName"]);

            // Updates the usage_info row the samples made: the string "7" is stored and read back
            // as the integer 7.
            Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdateForSystem(GatewayTable.usage_info, new Dictionary<string, string> { { "media_info_update_count", "7" } }));
            DBDataFormat[] usage;
            _connector.Select(GatewayTable.usage_info, out usage);
            int counter = 0;
            Assert.True(usage[0].FindValue("MEDIA_INFO_UPDATE_COUNT", ref counter));
            Assert.Equal(7, counter);
            // A value that is not a number for this counter gives ERROR_PARAM.
            Assert.Equal(Connector.ERROR_PARAM, _connector.InsertOrUpdateForSystem(GatewayTable.usage_info, new Dictionary<string, string> { { "media_info_update_count", "x" } }));

            Assert.Equal(Connector.SUCCESS, _connector.InsertOrUpdateForSystem(GatewayTable.media_setting_info, new Dictionary<string, string> { { "media_id", "1" }, { "media_setting", "PET 100" } }));
            Assert.Equal(1, Count(GatewayTable.media_setting_info));
            // media_setting_info needs both keys; media_id alone gives ERROR_PARAM_STRUCT.
            Assert.Equal(Connector.ERROR_PARAM_STRUCT, _connector.InsertOrUpdateForSystem(GatewayTable.media_setting_info, new Dictionary<string, string> { { "media_id", "2" } }));
            // Keys read from snmp_system_info do not fit job_info, giving ERROR_PARAM.
            Assert.Equal(Connector.ERROR_PARAM, _connector.InsertOrUpdateForSystem(GatewayTable.job_info, system));
        }

        [Fact]
        public void LatestStatusOfflineAndHousekeeping()
        {
            StoreSamples();
            List<string> codes;
            string occurred;
            // The sample's one status code and its occurred time come back as text, as stored.
            Assert.Equal(Connector.SUCCESS, _connector.ReadLatestStatusInfo(out codes, out occurred));
            Assert.Equal(new[] { "1" }, codes);
            Assert.Equal("20261213T090000+0000", occurred);

            // The offline write adds a status row, so status_info holds two rows and the latest
            // one carries the offline code and flag.
            Assert.Equal(Connector.SUCCESS, _connector.WriteOfflineStatus(DateTime.Now));
            List<Dictionary<string, string>> latest;
            Assert.Equal(Connector.SUCCESS, _connector.SelectLatestStatus(out latest));
            Assert.Equal("-99999", latest[0]["STATUS_CODE"]);
            Assert.Equal("1", latest[0]["IS_OFFLINE"]);

            Dictionary<GatewayTable, object[]> all;
            Assert.Equal(Connector.SUCCESS, _connector.SelectAll(new[] { GatewayTable.status_info, GatewayTable.job_info }, out all));
            Assert.Equal(2, all[GatewayTable.status_info].Length);
            // undefine is refused as a table to select.
            Assert.Equal(Connector.ERROR_PARAM, _connector.SelectAll(new[] { GatewayTable.undefine }, out all));

            // With every limit set to 1, one status row and one job row remain, while
            // spare_parts_info drops from four rows to two.
            Assert.Equal(Connector.SUCCESS, _connector.DeleteOverData(1, 1, 1, 1, 1, 1));
            Assert.Equal(1, Count(GatewayTable.status_info));
            Assert.Equal(1, Count(GatewayTable.job_info));
            Assert.Equal(2, Count(GatewayTable.spare_parts_info));
        }
    }
}
