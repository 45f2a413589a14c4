/*
 * Runs the agent through AgentRun against CloudStandIn, with a config file written by AgentConfig.
 * Each test waits for the reports the cloud receives, picking them out by key substrings such as
 * statuses_event-200 that name the report route and the reply status. It then checks their JSON.
 * Each test stops the agent inside its using blocks, so the AgentOFF event is sent before the
 * cloud is disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Configuration;
using Newtonsoft.Json.Linq;
using PCAgentForSCV7000;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 2-6: the agent, started beside the gateway stand-in, reports to the cloud stand-in.
    /// </summary>
    public class AgentReportTests
    {
        /// <summary>
        /// The private key and certificate files are read from and deleted in the same directory as
        /// the config file.
        /// </summary>
        private static readonly string PemDir = Path.GetDirectoryName(AgentConfig.Path);

        /// <summary>
        /// Every check reads only the first entry of the Devices array.
        /// </summary>
        private static JToken Device(JObject report)
        {
            return report["Devices"][0];
        }

        [Fact]
        public void EventAndPeriodicReportsOfTheStoredMessagesReachTheCloud()
        {
            using (var cloud = new CloudStandIn())
            using (new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            using (var agent = new AgentRun(AgentRun.Samples()))
            {
                // The first event report answered with 200 carries AgentON together with the job,
                // cleaning and counter-reset data.
                var report = cloud.WaitFor(r => r.Key.Contains("statuses_event-200")).Value;
                var device = Device(report);
                Assert.NotNull(device["StatusInfo"]["AgentON"]);
                // The JSON dump (on by default) leaves what is sent as it was made.
                Assert.Equal("", (string)report["ServiceInfo"]["UserCode"]);
                var jobEnd = device["JobInfo"]["JobEnd"];
                Assert.Equal("Completed", (string)jobEnd["Result"]);
                // Cyan: 100000 small, 200000 medium and 300000 large dots of 1.5, 4 and 8 pl.
                Assert.Equal(3350, (int)jobEnd["InkAmount"].Single(ink => (int)ink["Color"] == (int)Enums.CartridgeId.C)["Job"]);
                // There is one entry per CartridgeId value, C through V.
                Assert.Equal(10, jobEnd["InkAmount"].Count());
                Assert.NotNull(device["MaintenanceInfo"]["CleaningStart"]);
                // The reset part is expected as the numeric ID that PartsIdConverter gives for the
                // gateway supply ID B1.
                Assert.Equal(Common.PartsIdDefinition.PartsIdConverter["B1"], (int)device["MaintenanceInfo"]["CounterResetInfo"]["PartID"]);

                // The first cycle is due an hour and a day.
                var periodic = Device(cloud.WaitFor(r => r.Key.Contains("statuses_-200")).Value);
                Assert.Equal(31, (int)periodic["StatusInfo"]["HeadTemperature"]);
                Assert.NotEmpty(periodic["StatusInfo"]["MarkerSupplies"]);
                Assert.Equal(1500, (int)periodic["UsageInfo"]["ItemA"]["Parameter1"]);
                Assert.Equal("MB Program Version/1.20.0", (string)periodic["MaintenanceInfo"]["FWVersionHistory"][0]["Version"]);
                // Language is sent as the number LanguageIdSet maps "English" to, not as text.
                Assert.Equal(Common.LanguageDefinition.LanguageIdSet["English"], (int)periodic["BasicSettings"]["Language"]);
                Assert.Equal("HEAD-0001", (string)periodic["MaintenanceInfo"]["HeadManageInfo"][0]["HeadID"]);

                // Later cycles find no new rows.
                Thread.Sleep(4000);
                // Stopping first makes the AgentOFF event part of the count below.
                agent.Stop();
                var events = cloud.Reports("event");
                // The only two events are the AgentON report and the AgentOFF report, so the
                // four-second wait produced no further events.
                Assert.Equal(2, events.Count);
                Assert.NotNull(Device(events[1])["StatusInfo"]["AgentOFF"]);
            }
        }

        [Fact]
        public void OfflineIsReportedWithoutTheGatewayAndWhenThePrinterGoesOffline()
        {
            // With null in place of samples nothing is stored, so the first event carries AgentON
            // without OnLine.
            using (var cloud = new CloudStandIn())
            using (new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            using (var agent = new AgentRun(null))
            {
                var status = Device(cloud.WaitFor(r => r.Key.Contains("statuses_event-200")).Value)["StatusInfo"];
                Assert.NotNull(status["AgentON"]);
                Assert.Null(status["OnLine"]);
                agent.Stop();
            }

            using (var cloud = new CloudStandIn())
            using (new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            using (var agent = new AgentRun(AgentRun.Samples()))
            {
                // The test waits for the event with OnLine so that the offline status is written
                // only after the agent has reported the printer online.
                cloud.WaitFor(r => r.Key.Contains("statuses_event-200") && r.Value.SelectToken("Devices[0].StatusInfo.OnLine") != null);
                // What the gateway writes when the printer stops answering.
                var connector = new Gateway.DB.Connector();
                Assert.Equal(Gateway.DB.Connector.SUCCESS, connector.Init("admin", "", null, false));
                Assert.Equal(Gateway.DB.Connector.SUCCESS, connector.WriteOfflineStatus(DateTime.Now));
                var status = Device(cloud.WaitFor(r => r.Key.Contains("statuses_event-200") && r.Value.SelectToken("Devices[0].StatusInfo.OffLine") != null).Value)["StatusInfo"];
                // The OffLine event comes while the agent is still running, so it carries no
                // AgentOFF.
                Assert.Null(status["AgentOFF"]);
                agent.Stop();
            }
        }

        [Fact]
        public void A503IsRetriedAndEventsQueuedAtStopAreSentAfterTheNextStart()
        {
            // The test expects this cloud to refuse the first event with 503 and to accept the
            // next attempt with 200.
            using (var cloud = new CloudStandIn("503:1"))
            {
                using (new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
                using (var agent = new AgentRun(AgentRun.Samples()))
                {
                    var refused = cloud.WaitFor(r => r.Key.Contains("statuses_event-503")).Value;
                    var sent = cloud.WaitFor(r => r.Key.Contains("statuses_event-200")).Value;
                    // Equal text shows the retry resends the refused report unchanged.
                    Assert.Equal(refused.ToString(), sent.ToString());
                    agent.Stop();
                }

                // Nothing answers while this agent stops: its AgentOFF stays queued in the config.
                using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, "localhost:1"))
                {
                    using (var agent = new AgentRun(AgentRun.Samples()))
                    {
                        // Eight seconds gives the agent time to start, fail its sends and stop
                        // with the AgentOFF event still unsent.
                        Thread.Sleep(8000);
                        agent.Stop();
                    }
                    // Unsent items are kept in the config's CommQueueFileHistory.
                    var kept = config.Read().Communication.CommQueueFileHistory;
                    Assert.Contains(kept, item => item.Contents.Contains("AgentOFF"));
                    // The AgentOFF time is kept so the resend can be matched by its exact
                    // DateTime.
                    var offTime = (string)JObject.Parse(kept.Last(item => item.Contents.Contains("AgentOFF")).Contents)["Devices"][0]["StatusInfo"]["AgentOFF"]["DateTime"];

                    // The domain is pointed back to the running cloud, and the encrypted config
                    // file is rewritten for the next agent to read.
                    using (var manager = ConfigManager.GetInstance())
                    {
                        manager.AppConfig.Communication.Domain = cloud.Domain;
                        manager.WriteCryptedConfigFile(AgentConfig.Path);
                    }
                    using (var agent = new AgentRun(AgentRun.Samples()))
                    {
                        // An AgentOFF with the earlier DateTime shows that the queued event from
                        // the previous run was sent, rather than a new one.
                        cloud.WaitFor(r => r.Key.Contains("statuses_event-200") && (string)r.Value.SelectToken("Devices[0].StatusInfo.AgentOFF.DateTime") == offTime);
                        agent.Stop();
                    }
                }
            }
        }

        [Fact]
        public void CertificateIsFetchedAndARealTimeRequestOverPubSubIsAnswered()
        {
            // StartPubSub returns a failure unless both files exist, so a later SUBSCRIBE at the
            // cloud shows the agent fetched and wrote them.
            File.Delete(Path.Combine(PemDir, Common.Path.PRIVATE_KEY_FILE_NAME));
            File.Delete(Path.Combine(PemDir, Common.Path.CERTIFICATION_FILE_NAME));
            using (var cloud = new CloudStandIn())
            using (new AgentConfig(FunctionStatus.STATUS_ENABLE, cloud.Domain))
            using (var agent = new AgentRun(AgentRun.Samples()))
            {
                cloud.WaitFor(r => r.Key.Contains("pubsub-SUBSCRIBE"));
                Assert.StartsWith("-----BEGIN", File.ReadAllText(Path.Combine(PemDir, Common.Path.PRIVATE_KEY_FILE_NAME)));
                Assert.StartsWith("-----BEGIN", File.ReadAllText(Path.Combine(PemDir, Common.Path.CERTIFICATION_FILE_NAME)));
                cloud.WaitFor(r => r.Key.Contains("statuses_-200"));
                // The count is taken after the periodic report, so only reports sent for the push
                // are looked at below.
                int before = cloud.Received().Count;

                // The push makes the cloud send a REQUEST line; a reached count of 1 means the one
                // subscribed agent got it.
                Assert.Contains("\"reached\": 1", cloud.Post("/_push"));
                // StartPubSub writes DONE only after the data callback returns.
                cloud.WaitFor(r => r.Key.Contains("pubsub-DONE"));
                var realTime = cloud.Received().Skip(before).Where(r => r.Key.Contains("-POST-s_devices_statuses_")).Select(r => Device(r.Value)).ToList();
                Assert.Contains(realTime, device => device.SelectToken("StatusInfo.PrinterStatus") != null);
                Assert.Contains(realTime, device => device.SelectToken("MaintenanceInfo.FWVersionHistory") != null);

                agent.Stop();
                Assert.Contains("Start Subscribe()", agent.Output);
                // The pub/sub thread must stop along with the agent, without its stop-failure
                // message appearing in the output.
                Assert.DoesNotContain("Cannont stop Pubsub thread", agent.Output);
                Assert.NotNull(Device(cloud.Reports("event").Last())["StatusInfo"]["AgentOFF"]);
            }
        }
    }
}
