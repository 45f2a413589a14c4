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
    /// Jobs 7-11: the utility's key check and the config states that its Load, Apply and Revoke read
    /// and write, through Form_Main's own methods (called without its window). Apply and Revoke use the
    /// machine's config directory, shared with the agent: its files are saved before each test and put
    /// back after it.
    /// </summary>
    public class UtilityTests : IDisposable
    {
        private static readonly string ConfigDir = NormeTo.Common.Path.GetConfigDirectory().Replace('\\', '/');
        private static readonly string[] Files =
            { "DcAgentSCV7000Config.xml", "DcAgentSCV7000Config.xml.bak", "Start.bat", "private.pem", "device.pem", "AgentKey.txt" };
        private readonly bool _dirExisted = Directory.Exists(ConfigDir);
        private readonly byte[][] _saved;
        private readonly Form_Main _form = (Form_Main)FormatterServices.GetUninitializedObject(typeof(Form_Main));

        public UtilityTests()
        {
            _saved = Files.Select(f => File.Exists(Path.Combine(ConfigDir, f)) ? File.ReadAllBytes(Path.Combine(ConfigDir, f)) : null).ToArray();
        }

        public void Dispose()
        {
            if (!Directory.Exists(ConfigDir))
            {
                return;
            }
            for (int i = 0; i < Files.Length; i++)
            {
                string path = Path.Combine(ConfigDir, Files[i]);
                if (_saved[i] == null)
                {
                    File.Delete(path);
                }
                else
                {
                    File.WriteAllBytes(path, _saved[i]);
                }
            }
            if (!_dirExisted && !Directory.EnumerateFileSystemEntries(ConfigDir).Any())
            {
                Directory.Delete(ConfigDir);
            }
        }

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

        // The state a successful Apply with a key leaves: collection enabled.
        private static void Register(ConfigManager config, bool jobNameSend)
        {
            Directory.CreateDirectory(ConfigDir);
            config.AppConfig.SetDefault();
            config.AppConfig.Common.CommunicationStatus = FunctionStatus.STATUS_ENABLE;
            config.AppConfig.Common.GatewayStatus = FunctionStatus.STATUS_ENABLE;
            config.AppConfig.Common.JobNameSend = jobNameSend;
            Assert.Equal(ConfigManager.SUCCESS, config.WriteCryptedConfigFile(NormeTo.Common.Path.GetConfigFile()));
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
        public void ApplyWhenRegisteredSavesTheJobNameChoiceAndStaysRegistered()
        {
            using (var config = ConfigManager.GetInstance())
            {
                Register(config, false);
                // button_Save_Click, already registered: read, set the job-name flag, write.
                Assert.True(Call("ReadConfigFile", config));
                config.AppConfig.Common.JobNameSend = true;
                Assert.Equal(ConfigManager.SUCCESS, config.WriteCryptedConfigFile(NormeTo.Common.Path.GetConfigFile()));

                Assert.True(Call("MakeSettingDirAndFile", config, NormeTo.Common.Path.GetConfigFile()));
                Assert.True(Registered(config));
                Assert.True(config.AppConfig.Common.JobNameSend);
            }
        }

        [Fact]
        public void RevokeLeavesTheConfigNotRegisteredAndDeletesStartBatAndPemFilesButKeepsTheKey()
        {
            using (var config = ConfigManager.GetInstance())
            {
                Register(config, true);
                foreach (var file in new[] { NormeTo.Common.Path.GetStartupBatFile(), NormeTo.Common.Path.GetAgentKeySaveFile(),
                    NormeTo.Common.Path.GetConfigDirectory() + "\\" + NormeTo.Common.Path.PRIVATE_KEY_FILE_NAME,
                    NormeTo.Common.Path.GetConfigDirectory() + "\\" + NormeTo.Common.Path.CERTIFICATION_FILE_NAME })
                {
                    File.WriteAllText(file, "x");
                }

                // checkBox_SendInfoAgree_CheckedChanged after OK: disable, write, delete the files.
                Assert.True(Call("ReadConfigFile", config));
                config.AppConfig.Common.CommunicationStatus = FunctionStatus.STATUS_DISABLE;
                config.AppConfig.Common.GatewayStatus = FunctionStatus.STATUS_DISABLE;
                Assert.Equal(ConfigManager.SUCCESS, config.WriteCryptedConfigFile(NormeTo.Common.Path.GetConfigFile()));
                File.Delete(NormeTo.Common.Path.GetStartupBatFile());
                File.Delete(NormeTo.Common.Path.GetConfigDirectory() + "\\" + NormeTo.Common.Path.PRIVATE_KEY_FILE_NAME);
                File.Delete(NormeTo.Common.Path.GetConfigDirectory() + "\\" + NormeTo.Common.Path.CERTIFICATION_FILE_NAME);

                Assert.True(Call("MakeSettingDirAndFile", config, NormeTo.Common.Path.GetConfigFile()));
                Assert.False(Registered(config));
                Assert.Equal(new[] { false, false, false, true },
                    new[] { "Start.bat", "private.pem", "device.pem", "AgentKey.txt" }.Select(f => File.Exists(Path.Combine(ConfigDir, f))));
            }
        }
    }
}
