/*
 * Exercises three parts of the common library: ConfigManager's encrypted config with its .bak
 * backup, LogManager's daily log file, and Dump's per-day JSON folders. Each test works on paths
 * carrying a fresh GUID, so files from earlier runs don't mix in. The config test walks through a
 * write, recovery from a broken file and from a deleted one, and the error once both file and
 * backup are gone. The log and dump tests seed old entries and wait a second. They then check what
 * a write creates and how many old entries a delete keeping one removes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Configuration;
using Gateway.CommonLib;
using Gateway.Log;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 15-16: the encrypted config with its backup, the log file and the dump files.
    /// </summary>
    public class SharedLibraryTests
    {
        [Fact]
        public void ConfigIsWrittenReadAndRestoredFromBackup()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cfg_" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(dir, "DcAgentSCV7000Config.xml");
            using (var manager = ConfigManager.GetInstance())
            {
                // With true, a missing file is created; no plain <Config text in it shows it is
                // stored encrypted.
                Assert.Equal(ConfigManager.SUCCESS, manager.ReadCryptedConfigFile(path, true));
                Assert.DoesNotContain("<Config", File.ReadAllText(path));
                manager.AppConfig.JsonHeader.AgentCode = "first";
                Assert.Equal(ConfigManager.SUCCESS, manager.WriteCryptedConfigFile(path));
                manager.AppConfig.JsonHeader.AgentCode = "second";
                manager.AppConfig.Common.CommunicationStatus = FunctionStatus.STATUS_ENABLE;
                // After two writes, the backup holds the first agent code and the file the second,
                // as the reads below show.
                Assert.Equal(ConfigManager.SUCCESS, manager.WriteCryptedConfigFile(path));

                Assert.Equal(ConfigManager.SUCCESS, manager.ReadCryptedConfigFile(path, false));
                Assert.Equal("second", manager.AppConfig.JsonHeader.AgentCode);
                // CommunicationStatus, set to ENABLE before the second write, reads back as NON.
                Assert.Equal(FunctionStatus.NON, manager.AppConfig.Common.CommunicationStatus);

                File.WriteAllText(path, "broken");
                // A corrupt file still reads with SUCCESS: the backup's first write is loaded and
                // the main file is rewritten.
                Assert.Equal(ConfigManager.SUCCESS, manager.ReadCryptedConfigFile(path, false));
                Assert.Equal("first", manager.AppConfig.JsonHeader.AgentCode);
                Assert.NotEqual("broken", File.ReadAllText(path));

                // A missing config with a good backup is restored from it, not made anew.
                File.Delete(path);
                Assert.Equal(ConfigManager.SUCCESS, manager.ReadCryptedConfigFile(path, true));
                Assert.Equal("first", manager.AppConfig.JsonHeader.AgentCode);

                File.Delete(path);
                File.Delete(Path.Combine(dir, "DcAgentSCV7000Config.xml.bak"));
                // With false and neither file nor backup, the read fails rather than making a new
                // file.
                Assert.Equal(ConfigManager.ERROR_READ_CONFIG_FILE, manager.ReadCryptedConfigFile(path, false));
            }
        }

        [Fact]
        public void FileLogWritesTheDaysLogAndKeepsTheNewest()
        {
            string target = "logtest_" + Guid.NewGuid().ToString("N");
            string logDir = Path.Combine(PathInfo.GetDbFileDirectory().Replace('\\', '/'), target, "log");
            Directory.CreateDirectory(logDir);
            foreach (var day in new[] { "20200101", "20200102", "20200103" })
            {
                File.WriteAllText(Path.Combine(logDir, day + ".log"), "old");
            }
            Thread.Sleep(1100);

            // LEVEL_INFORMATION writes the ERROR and INFO lines and drops the DEBUG one; target
            // names the folder under the DB file directory.
            LogManager.Init(LogMode.LOG_FILE, LogLevel.LEVEL_INFORMATION, false, "TEST", target);
            LogManager.OutputLogE("Tests", "an error line", LogLevel.ERROR);
            LogManager.OutputLogI("Tests", "an information line", LogLevel.INFO);
            LogManager.OutputLogI("Tests", "a debug line", LogLevel.DEBUG);
            // Keeping one file leaves today's and returns 3, the seeded logs it deleted.
            Assert.Equal(3, LogManager.DeleteOldFiles(1));
            LogManager.Dispose();

            string today = File.ReadAllText(Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd") + ".log"));
            // The error line carries its level between commas.
            Assert.Contains(", ERROR, ", today.Split('\n').Single(line => line.Contains("\"an error line\"")));
            Assert.Contains("\"an information line\"", today);
            Assert.DoesNotContain("a debug line", today);
            Assert.Single(Directory.GetFiles(logDir));

            // The day's first line cannot open the new file: the next writer, on another thread, is not blocked.
            LogManager.Init(LogMode.LOG_FILE, LogLevel.LEVEL_INFORMATION, false, "TEST", target);
            // The private date field is set by reflection to another day, so the next write sees a
            // day change and opens a new file.
            typeof(LogManager).GetField("_currentLogFileDate_yyyyMMdd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "20200104");
            Directory.Delete(logDir, true);
            // With the folder deleted, opening that file fails and OutputLogE throws an
            // IOException.
            Assert.ThrowsAny<IOException>(() => LogManager.OutputLogE("Tests", "a line of the next day"));
            Directory.CreateDirectory(logDir);
            LogManager.Dispose();
            LogManager.Init(LogMode.LOG_FILE, LogLevel.LEVEL_INFORMATION, false, "TEST", target);
            // After the failure, a write from a pool thread must finish within ten seconds; a hang
            // would make Wait return false.
            Assert.True(Task.Run(() => LogManager.OutputLogE("Tests", "a line after the failure")).Wait(TimeSpan.FromSeconds(10)));
            LogManager.Dispose();
        }

        [Fact]
        public void DumpWritesJsonFilesAndDeletesOldDays()
        {
            string target = "dumptest_" + Guid.NewGuid().ToString("N");
            string dumpDir = Path.Combine(PathInfo.GetDbFileDirectory().Replace('\\', '/'), target, "dump");
            Dump.Init(target);
            Directory.CreateDirectory(Path.Combine(dumpDir, "20200101"));
            Directory.CreateDirectory(Path.Combine(dumpDir, "20200102"));
            Thread.Sleep(1100);

            Dump.JsonFile("Event_", "{\"a\":1}");
            string dayDir = Path.Combine(dumpDir, DateTime.Now.ToString("yyyyMMdd"));
            string file = Directory.GetFiles(dayDir).Single();
            Assert.StartsWith("Event_", Path.GetFileName(file));
            Assert.EndsWith(".json", file);
            Assert.Equal("{\"a\":1}", File.ReadAllText(file));

            // Keeping one day deletes the two seeded folders and leaves only today's.
            Assert.Equal(2, Dump.DeleteOldDumpFiles(1));
            Assert.Equal(new[] { dayDir }, Directory.GetDirectories(dumpDir));
        }
    }
}
