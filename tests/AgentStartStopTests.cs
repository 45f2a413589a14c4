/*
 * Writes the agent's encrypted config through AgentConfig, then checks three things: the start
 * options, an in-process start and stop, and a separate agent process that should stop itself
 * while collection is disabled. AgentConfig keeps the text of any config already on disk. On
 * Dispose it writes that text back, or deletes the file when there was none, so a test that wraps
 * its work in a using block leaves the config as it found it. The start-stop test seeds three more
 * old logs and dump folders than the agent's save limits, then expects exactly the limits to
 * remain.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Configuration;
using Gateway.CommonLib;
using Gateway.Log;
using PCAgentForSCV7000;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Writes the agent's config as the utility leaves it once the agent key has passed its check
    /// (tests begin behind that check), and puts the machine's config back afterwards.
    /// </summary>
    public sealed class AgentConfig : IDisposable
    {
        public static readonly string Path = Common.Path.GetConfigFile().Replace('\\', '/');
        /// <summary>
        /// Null when no config existed; Dispose uses that to choose between writing the text back
        /// and deleting the file.
        /// </summary>
        private readonly string _saved;

        public AgentConfig(FunctionStatus collection, string domain)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            _saved = File.Exists(Path) ? File.ReadAllText(Path) : null;
            using (var manager = ConfigManager.GetInstance())
            {
                // AppConfig is reset first, so the written file holds defaults plus only the
                // values set below, whatever the manager held before.
                manager.AppConfig.SetDefault();
                // Communication and gateway status get the same value here, so one argument turns
                // collection on or off as a whole.
                manager.AppConfig.Common.CommunicationStatus = collection;
                manager.AppConfig.Common.GatewayStatus = collection;
                manager.AppConfig.Common.MonitorInterval = 1000;
                manager.AppConfig.Communication.Domain = domain;
                // These credentials match the --auth-id and --auth-password that CloudStandIn
                // gives its server, so an agent pointed at its Domain can authenticate.
                manager.AppConfig.Communication.AuthServiceID = "agent-id";
                manager.AppConfig.Communication.AuthServicePassword = "agent-password";
                manager.AppConfig.JsonHeader.SerialNumber = "X7SN000123";
                manager.WriteCryptedConfigFile(Path);
            }
        }

        /// <summary>
        /// Reads the file back with false as second argument, which SharedLibraryTests shows does
        /// not create a missing file.
        /// </summary>
        public Config Read()
        {
            using (var manager = ConfigManager.GetInstance())
            {
                manager.ReadCryptedConfigFile(Path, false);
                return manager.AppConfig;
            }
        }

        public void Dispose()
        {
            if (_saved != null)
            {
                File.WriteAllText(Path, _saved);
            }
            else
            {
                File.Delete(Path);
            }
        }
    }

    /// <summary>
    /// Job 1: the agent's start options, start and stop.
    /// </summary>
    public class AgentStartStopTests
    {
        public static readonly string AgentExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DC Agent for SC-V7000.exe");
        public static readonly string AgentDataDir = System.IO.Path.Combine(PathInfo.GetDbFileDirectory().Replace('\\', '/'), PCAgentForSCV7000.PCAgentForSCV7000.APP_NAME);

        [Fact]
        public void StartOptionsAreParsedLastOneWins()
        {
            var option = AppStartOption.GetInstance();
            option.Clear();
            Assert.Equal(LogMode.FILE, option.LogModeSetting);
            Assert.Equal(LogLevel.NORMAL, option.LogLevelFilter);

            string message;
            // -LM:TRACE sets CONSOLE mode, -LL:1 the MAX level, and -LT and -mc set their flags.
            // -lm:file is refused, so the call returns false with that option plus a space in
            // message, while the options before it stay in force.
            Assert.False(option.SetOptionParam(new[] { "-LM:TRACE", "-LL:1", "-LT", "-mc", "-lm:file" }, out message));
            Assert.Equal("-lm:file ", message);
            Assert.Equal(LogMode.CONSOLE, option.LogModeSetting);
            Assert.Equal(LogLevel.MAX, option.LogLevelFilter);
            Assert.True(option.LogTestOutput);
            Assert.True(option.MakeConfigFile);

            // A second call overrides the first: -LL:2 gives DETAIL, -LM:FILE gives FILE, and with
            // nothing refused it returns true.
            Assert.True(option.SetOptionParam(new[] { "-LL:2", "-LM:FILE" }, out message));
            Assert.Equal(LogMode.FILE, option.LogModeSetting);
            Assert.Equal(LogLevel.DETAIL, option.LogLevelFilter);
            option.Clear();
        }

        [Fact]
        public void AgentStartsAndStopsKeepingTheAgentOffEventAndDeletingOldFiles()
        {
            string logDir = System.IO.Path.Combine(AgentDataDir, "log");
            string dumpDir = System.IO.Path.Combine(AgentDataDir, "dump");
            Directory.CreateDirectory(logDir);
            for (int i = 0; i < PCAgentForSCV7000.PCAgentForSCV7000.LOG_SAVE_LIMIT + 3; i++)
            {
                File.WriteAllText(System.IO.Path.Combine(logDir, "1999" + i.ToString("0000") + ".log"), "old");
            }
            for (int i = 0; i < PCAgentForSCV7000.PCAgentForSCV7000.JSON_SAVE_LIMIT + 3; i++)
            {
                Directory.CreateDirectory(System.IO.Path.Combine(dumpDir, "1999" + i.ToString("0000")));
            }
            // Waits over a second so the seeded entries are clearly older than anything the agent
            // writes.
            Thread.Sleep(1100);

            // Nothing answers at this address, so what the agent sends stays queued.
            using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, "127.0.0.1:9"))
            {
                var agent = new PCAgentForSCV7000.PCAgentForSCV7000(new[] { "-LM:FILE", "-LL:1" });
                agent.OnStart(new string[0]);
                using (var manager = ConfigManager.GetInstance())
                {
                    Assert.NotEmpty(manager.AppConfig.JsonHeader.AgentCode);
                }
                Thread.Sleep(3000);
                agent.OnStop();

                // Read after OnStop, since what the agent could not send is persisted in the saved
                // config's CommQueueFileHistory.
                var queued = config.Read().Communication.CommQueueFileHistory;
                Assert.Contains(queued, item => item.Type == (int)SendTarget.EVENT && item.Contents.Contains("\"AgentOFF\""));
            }

            string log = File.ReadAllText(System.IO.Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains("Start Monitoring Thread", log);
            Assert.Contains("Stop Monitoring Thread", log);
            Assert.Contains("> OnStop", log);
            // Limit + 3 seeded logs plus today's makes limit + 4, so cleanup must delete the four
            // oldest. Dumps work the same way, and today's folder must be one of those kept.
            Assert.Equal(PCAgentForSCV7000.PCAgentForSCV7000.LOG_SAVE_LIMIT, Directory.GetFiles(logDir, "*.log").Length);
            Assert.Equal(PCAgentForSCV7000.PCAgentForSCV7000.JSON_SAVE_LIMIT, Directory.GetDirectories(dumpDir).Length);
            Assert.Contains(Directory.GetDirectories(dumpDir), dir => dir.EndsWith(DateTime.Now.ToString("yyyyMMdd")));
        }

        [Fact]
        public void AgentExitsAtOnceWhileCollectionIsDisabled()
        {
            using (new AgentConfig(FunctionStatus.STATUS_DISABLE, "127.0.0.1:9"))
            {
                // -LM:TRACE selects CONSOLE mode, so the agent's log lines reach the redirected
                // stdout checked below.
                var start = new ProcessStartInfo("mono", "\"" + AgentExe + "\" -LM:TRACE -LL:2")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                using (var agent = Process.Start(start))
                {
                    // With stdin closed at once, an agent waiting for Enter would read end of
                    // input instead of hanging; the output must show it never asked.
                    agent.StandardInput.Close();
                    Assert.True(agent.WaitForExit(30000));
                    string output = agent.StandardOutput.ReadToEnd();
                    Assert.Equal(0, agent.ExitCode);
                    Assert.Contains("> Stop Myself", output);
                    Assert.DoesNotContain("WAIT ENTER", output);
                }
            }
        }
    }
}
