using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Configuration;
using NormeTo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 7-9: what the utility's Load reads, its key check and its echo, through Form_Main's own
    /// methods (called without its window).
    /// </summary>
    public class UtilityTests
    {
        private readonly Form_Main _form = (Form_Main)FormatterServices.GetUninitializedObject(typeof(Form_Main));

        private bool Call(string method, params object[] args)
        {
            return (bool)typeof(Form_Main).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_form, args);
        }

        private static bool Registered(ConfigManager config)
        {
            // The test Form_Main_Load makes before it enables the controls.
            return config.AppConfig.Common.CommunicationStatus != FunctionStatus.STATUS_DISABLE
                && config.AppConfig.Common.GatewayStatus != FunctionStatus.STATUS_DISABLE;
        }

        [Fact]
        public void LoadReadsTheBaseConfigShippedBesideTheExeAsNotRegistered()
        {
            string baseConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "DcAgentSCV7000Config.xml");
            using (var config = ConfigManager.GetInstance())
            {
                Assert.True(Call("MakeSettingDirAndFile", config, baseConfig));
                Assert.False(Registered(config));
                Assert.False(config.AppConfig.Common.JobNameSend);
                Assert.Equal("/s/devices/statuses", config.AppConfig.Communication.CommTestURL);
            }
        }

        [Fact]
        public void AnalyzeKeyRefusesAnEmptyKeyAndAnyKeyTheSignatureCheckRefuses()
        {
            var analyzer = new AgentKeyAnalyzer();
            KeyInfo keyInfo;
            Assert.Equal(AgentKeyAnalyzer.ERROR_KEY_FORMAT, analyzer.AnalyzeKey("", out keyInfo));
            Assert.Null(keyInfo);
            // Long enough for every field of the key layout; the signature check comes first.
            string key = Convert.ToBase64String(Enumerable.Repeat((byte)'A', 64 + 50 + 32 + 1 + 16 + 16).ToArray());
            Assert.Equal(AgentKeyAnalyzer.ERROR_KEY_CERT, analyzer.AnalyzeKey(key, out keyInfo));
            Assert.Null(keyInfo);
        }

        [Fact]
        public void SendEchoRetriesA5xxAndStopsAtOtherStatuses()
        {
            foreach (var echo in new[] { new { Fail = (string)null, Sent = true, Code = -1 }, new { Fail = "503:2", Sent = true, Code = 503 }, new { Fail = "404:1", Sent = false, Code = 404 } })
            {
                using (var cloud = new CloudStandIn(echo.Fail))
                {
                    var config = new CommunicationConfig();
                    config.Domain = cloud.Domain;
                    var args = new object[] { config, 0 };
                    Assert.Equal(echo.Sent, typeof(Form_Main).GetMethod("SendEcho", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_form, args));
                    Assert.Equal(echo.Code, args[1]);
                }
            }
        }
    }
}
