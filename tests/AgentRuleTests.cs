/*
 * Checks the agent's parsers on rows that the gateway Connector stores from sample messages. It
 * also checks CommunicationManager's queueing, disposal and certificate request against
 * CloudStandIn. Store writes the messages into a fresh temporary database. It reads four tables
 * into the GatewayTable-keyed map the parsers take, then deletes the file. History resets the
 * shared JsonDataHistory before each parse and applies one change, so one case's upload times do
 * not leak into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configuration;
using Gateway.DB;
using Newtonsoft.Json.Linq;
using PCAgentForSCV7000;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the agent's reports rest on: its parsers over rows the gateway library stored, and
    /// the delivery and certificate steps of its communication manager.
    /// </summary>
    public class AgentRuleTests
    {
        private static Dictionary<GatewayTable, object[]> Store(Dictionary<string, string> parts, params JObject[] messages)
        {
            // A new GUID-named file per call keeps cases from sharing rows.
            string dbPath = Path.Combine(Path.GetTempPath(), "rules_" + Guid.NewGuid().ToString("N") + ".FDB");
            var connector = new Connector();
            Assert.Equal(Connector.SUCCESS, connector.Init("admin", "", dbPath));
            connector.SetValidPartsList(parts);
            foreach (var message in messages)
            {
                Assert.Equal(Connector.SUCCESS, connector.InsertOrUpdate(GatewayDbTests.Parse(message.ToString()), DateTime.Now));
            }
            var data = new Dictionary<GatewayTable, object[]>();
            // Only these four tables are read; the parsers here are given no others.
            foreach (var table in new[] { GatewayTable.status_info, GatewayTable.total_ink_consumption, GatewayTable.spare_parts_info, GatewayTable.usage_info })
            {
                DBDataFormat[] rows;
                Assert.Equal(Connector.SUCCESS, connector.Select(table, out rows));
                data[table] = rows;
            }
            File.Delete(dbPath);
            return data;
        }

        private static JObject Message(string sample)
        {
            return JObject.Parse(GatewayDbTests.Sample(sample));
        }

        private static void History(Action<JsonDataHistory> set)
        {
            using (var manager = ConfigManager.GetInstance())
            {
                // The history is reset to defaults before the change, so a test sees only the
                // change it sets.
                manager.AppConfig.JsonDataHistory.SetDefault();
                set(manager.AppConfig.JsonDataHistory);
            }
        }

        [Fact]
        public void StatusReportRanksWarningsAndSkipsGroupsAlreadySent()
        {
            var status = Message("01_status.json");
            // Two status codes are stored, so the parser must choose between them.
            status["StatusInfo"]["MainStatusInfo"] = JArray.Parse("[ { \"StatusCode\": \"1\" }, { \"StatusCode\": \"003502\" } ]");
            var data = Store(new Dictionary<string, string>(), status);
            var extra = new Dictionary<string, string>();
            JObject[] contents;

            // A warning outranks printing.
            History(history => { });
            var parser = new JsonParserStatusData(DataType.NON_PERIODIC);
            Assert.True(parser.CheckUpdate(data, extra));
            Assert.Equal(JsonDataParser.SUCCESS, parser.MakeJson(data, extra, out contents));
            Assert.Equal(1, (int)contents[0]["StatusInfo"]["PrinterStatus"]["Status"]);

            // No stored codes, and the group is no newer than the last upload: nothing to send.
            History(history => history.LatestStatustUpdated = DateTime.Now);
            // A new parser is made so nothing from the first parse carries over.
            parser = new JsonParserStatusData(DataType.NON_PERIODIC);
            // CheckUpdate still returns true here; the empty result comes from MakeJson.
            Assert.True(parser.CheckUpdate(data, extra));
            Assert.Equal(JsonDataParser.SUCCESS, parser.MakeJson(data, extra, out contents));
            Assert.Empty(contents);
        }

        [Fact]
        public void InkStatusMarksTheVarnishSlot()
        {
            var status = Message("01_status.json");
            // The flushing totals of the same sample are stored as the total consumption.
            status["UsageInfo"]["TotalInkConsumption"] = status["UsageInfo"]["TotalInkConsumptionByHeadFlushing"];
            var data = Store(new Dictionary<string, string>(), status);

            History(history => { });
            JObject[] contents;
            Assert.Equal(JsonDataParser.SUCCESS, new JsonParserInkStatusData(DataType.PERIODIC_HOUR).MakeJson(data, new Dictionary<string, string>(), out contents));
            // Only entries with TYPE 1012 are kept, and exactly one is expected, at the V slot.
            var varnish = contents[0]["StatusInfo"]["MarkerSupplies"].Where(ink => (int)ink["TYPE"] == 1012).Select(ink => (int)ink["MCSCT"]);
            Assert.Equal(new[] { (int)Enums.CartridgeId.V }, varnish);
        }

        [Fact]
        public void PartsMessagesAreBuiltWhenOneKindOfPartIsMissing()
        {
            // Each case pairs the parts list given to SetValidPartsList with the sorted
            // MaintenanceInfo property names expected across all messages.
            var cases = new[]
            {
                // No user-maintenance part: a counter reset (two Feed Roller changes) and an expired Wiping Roller.
                Tuple.Create(new Dictionary<string, string> { { "Feed Roller", "B1" }, { "Wiping Roller", "M03" } }, new[] { "CounterResetInfo", "LifetimeReachedInfo" }),
                // No lifetime part: the counter reset and a user cleaning start (two Wiper Blade changes).
                Tuple.Create(new Dictionary<string, string> { { "Feed Roller", "B1" }, { "Wiper Blade", "U01" } }, new[] { "CounterResetInfo", "UserCleaningStart" }),
            };
            foreach (var partsCase in cases)
            {
                var data = Store(partsCase.Item1, Message("01_status.json"), Message("03_maintenance.json"));
                History(history => { });
                JObject[] contents;
                Assert.Equal(JsonDataParser.SUCCESS, new JsonParserParts(DataType.NON_PERIODIC).MakeJson(data, new Dictionary<string, string>(), out contents));
                Assert.NotNull(contents);
                var sent = contents.SelectMany(message => ((JObject)message["MaintenanceInfo"]).Properties().Select(p => p.Name));
                // The comparison is made after sorting, so each expected array is written in
                // alphabetical order.
                Assert.Equal(partsCase.Item2, sent.OrderBy(name => name));
            }

            // A limit in a unit other than day or month tells nothing of the part's end.
            int days;
            // Although 400 days exceed a limit of 30 whether counted in days or months, the unit
            // "hour" gives STATUS_UNKNOWN.
            Assert.Equal(JsonParserPartsDay.STATUS_UNKNOWN, JsonParserPartsDay.CheckPartsLifeTime(DateTime.Now.AddDays(-400), 30, "hour", out days));
        }

        [Fact]
        public void ASendFailingAfterASuccessIsKeptAndDisposeCanBeRepeated()
        {
            var cloud = new CloudStandIn();
            using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            {
                var manager = new CommunicationManager();
                manager.Init(config.Read().Communication, () => 0, () => true, id => { });
                // SetSendQueue returns 0 when it queues an item, before delivery.
                Assert.Equal(0, manager.SetSendQueue(new SendItem("first", "{\"n\": 1}", SendTarget.EVENT, DateTime.Now)));
                cloud.WaitFor(r => r.Key.Contains("statuses_event-200"));

                // The service stops answering.
                cloud.Dispose();
                Assert.Equal(0, manager.SetSendQueue(new SendItem("second", "{\"n\": 2}", SendTarget.EVENT, DateTime.Now)));
                // The pause gives the second item time to fail its send.
                Thread.Sleep(3000);
                manager.Dispose();
                // After Dispose, the failed item is kept in CommQueueFileHistory under its
                // Filename.
                Assert.Contains(config.Read().Communication.CommQueueFileHistory, item => item.Filename == "second");

                // Running the second Dispose in a task with a 10-second wait turns a hang into a
                // test failure instead of a blocked run.
                Assert.True(Task.Run(() => manager.Dispose()).Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void CertificateRequestCarriesTheLoginAsJsonAndFailsWhenTheKeyCannotBeWritten()
        {
            string key = Path.Combine(Path.GetDirectoryName(AgentConfig.Path), Common.Path.PRIVATE_KEY_FILE_NAME);
            using (var cloud = new CloudStandIn())
            using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            {
                var manager = new CommunicationManager();
                manager.Init(config.Read().Communication, () => 0, () => true, id => { });
                string endpoint;

                // A password with a quote and a backslash reaches the service as it is (which refuses it).
                Assert.NotEqual(0, manager.GetMqttCertInfo("agent-id", "pass\"word\\", "X7SN000123", out endpoint));
                // The cloud answers 401 and the Password field it received is unchanged, so both
                // characters were escaped as JSON.
                Assert.Equal("pass\"word\\", (string)cloud.WaitFor(r => r.Key.Contains("certificate-401"), 10).Value["Password"]);

                // The key file cannot be written: no endpoint is taken.
                File.Delete(key);
                // A directory with the key file's name makes writing the key fail.
                Directory.CreateDirectory(key);
                try
                {
                    Assert.NotEqual(0, manager.GetMqttCertInfo("agent-id", "agent-password", "X7SN000123", out endpoint));
                    // On that failure the endpoint is left empty.
                    Assert.Equal("", endpoint);
                }
                finally
                {
                    // The directory is removed so later tests can write the key file again.
                    Directory.Delete(key);
                    manager.Dispose();
                }
            }
        }
    }
}
