/*
 * Runs the utility's Form_Main through its real Main, executed in this test process with
 * ExecuteAssembly. A WinForms timer firing inside that message loop finds the window and runs the
 * test's steps on controls looked up by name. Answering feeds queued DialogResults to message
 * boxes the same way. AgentConfig sets up the config the utility edits, reads it back once the
 * window has closed and restores it afterwards. The last two tests call AgentKeyAnalyzer directly
 * and invoke the private SendEcho by reflection against CloudStandIn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Configuration;
using NormeTo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 7-11: the utility's window (under Xvfb) clicked as a user does, its key check and its echo.
    /// </summary>
    public class UtilityTests
    {
        private static readonly string ConfigDir = NormeTo.Common.Path.GetConfigDirectory().Replace('\\', '/');
        /// <summary>
        /// Files that a confirmed revoke is expected to delete.
        /// </summary>
        private static readonly string[] RevokedFiles = { NormeTo.Common.Path.GetStartupBatFile().Replace('\\', '/'), ConfigDir + "/" + NormeTo.Common.Path.PRIVATE_KEY_FILE_NAME, ConfigDir + "/" + NormeTo.Common.Path.CERTIFICATION_FILE_NAME };

        /// <summary>
        /// Searches nested controls too; Single throws unless exactly one control has the name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs the action while a timer, firing inside the modal loop of MessageBox.Show, answers
        /// each message box that opens with the next answer.
        /// </summary>
        private static void Answering(Action action, params DialogResult[] answers)
        {
            var queue = new Queue<DialogResult>(answers);
            // Each box is answered once, so a box still open at the next tick does not take a
            // second answer.
            var answered = new HashSet<Form>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!(box is Form_Main) && queue.Count > 0 && answered.Add(box))
                        {
                            // Setting DialogResult on a modal form closes it and ends its modal
                            // loop with that result.
                            box.DialogResult = queue.Dequeue();
                        }
                    }
                };
                timer.Start();
                // Runs on this thread; the timer fires only while a message loop pumps, as the
                // modal box's loop does.
                action();
            }
            // Every answer must have been used, so fewer boxes than answers fails the test.
            Assert.Empty(queue);
        }

        /// <summary>
        /// Starts the utility as its exe does, through its Main in this process (the base config is
        /// then looked for beside NormeTo.exe), runs the steps once the window is open, and closes it.
        /// </summary>
        private static void RunUtility(Action<Form_Main> steps)
        {
            Exception failure = null;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Null until Main has shown the window, so the timer keeps ticking.
                    var form = Application.OpenForms.OfType<Form_Main>().SingleOrDefault();
                    if (form != null)
                    {
                        // Stopped first, so the steps, which may pump messages through modal
                        // boxes, don't re-enter this handler.
                        timer.Stop();
                        // Kept instead of thrown, since here it would escape into the utility's
                        // message loop; it is rethrown once Main returns.
                        try { steps(form); } catch (Exception ex) { failure = ex; }
                        // With the window, whatever message box a broken step left open.
                        foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        {
                            open.Close();
                        }
                    }
                };
                timer.Start();
                // Blocks while the utility's Main runs; it returns after the forms closed above
                // end its loop.
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(Form_Main).Assembly.Location);
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        [Fact]
        public void OpenSeedsTheConfigFromTheBaseConfigAndShowsTheSavedKey()
        {
            string keyFile = NormeTo.Common.Path.GetAgentKeySaveFile().Replace('\\', '/');
            using (new AgentConfig(FunctionStatus.STATUS_DISABLE, null))
            {
                // Deleted after AgentConfig kept the machine's copy, so the utility must seed the
                // config from the base config.
                File.Delete(AgentConfig.Path);
                File.WriteAllText(keyFile, "saved-key");
                RunUtility(form =>
                {
                    // Seeding is a plain copy: the text equals the base config's.
                    Assert.Equal(File.ReadAllText(NormeTo.Common.Path.GetBaseConfigFilePath().Replace('\\', '/')), File.ReadAllText(AgentConfig.Path));
                    Assert.False(Find<CheckBox>(form, "checkBox_SendInfoAgree").Enabled);
                    Assert.False(Find<Button>(form, "button_Save").Enabled);
                    Assert.Equal("saved-key", Find<TextBox>(form, "textBox_AgentKey").Text);
                });
                File.Delete(keyFile);
            }
        }

        [Fact]
        public void TermsAndPrivacyEnableTheAgreeBoxWhichEnablesApply()
        {
            using (new AgentConfig(FunctionStatus.STATUS_DISABLE, null))
            {
                RunUtility(form =>
                {
                    var agree = Find<CheckBox>(form, "checkBox_SendInfoAgree");
                    Find<Button>(form, "button_TermsOfService").PerformClick();
                    Assert.False(agree.Enabled);
                    // The agree box becomes enabled only after both the terms and the privacy
                    // button are clicked.
                    Find<Button>(form, "button_PrivacyPolicy").PerformClick();
                    Assert.True(agree.Enabled);
                    agree.Checked = true;
                    Assert.True(Find<Button>(form, "button_Save").Enabled);
                    Assert.True(Find<CheckBox>(form, "checkBox_JobSendAgree").Enabled);
                });
            }
        }

        [Fact]
        public void ApplyWhenRegisteredSavesTheJobNameFlag()
        {
            using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, "localhost:1"))
            {
                RunUtility(form =>
                {
                    Find<CheckBox>(form, "checkBox_JobSendAgree").Checked = true;
                    // The click opens two boxes in turn, answered Yes then OK.
                    Answering(Find<Button>(form, "button_Save").PerformClick, DialogResult.Yes, DialogResult.OK);
                });
                Assert.True(config.Read().Common.JobNameSend);
            }
        }

        [Fact]
        public void RevokeAfterConfirmationDisablesCollectionAndDeletesStartBatAndKeys()
        {
            using (var config = new AgentConfig(FunctionStatus.STATUS_ENABLE, "localhost:1"))
            {
                foreach (string file in RevokedFiles)
                {
                    File.WriteAllText(file, "file");
                }
                RunUtility(form =>
                {
                    var agree = Find<CheckBox>(form, "checkBox_SendInfoAgree");
                    // Cancel leaves the box checked and changes neither the config nor the files.
                    Answering(() => agree.Checked = false, DialogResult.Cancel);
                    Assert.True(agree.Checked);
                    Assert.Equal(FunctionStatus.STATUS_ENABLE, config.Read().Common.CommunicationStatus);
                    Assert.All(RevokedFiles, file => Assert.True(File.Exists(file)));

                    // OK confirms; the effects are checked after the window closes.
                    Answering(() => agree.Checked = false, DialogResult.OK);
                });
                Assert.Equal(FunctionStatus.STATUS_DISABLE, config.Read().Common.CommunicationStatus);
                Assert.All(RevokedFiles, file => Assert.False(File.Exists(file)));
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
            // A key that passes the length check but not the signature check gets ERROR_KEY_CERT,
            // again with no keyInfo.
            Assert.Equal(AgentKeyAnalyzer.ERROR_KEY_CERT, analyzer.AnalyzeKey(key, out keyInfo));
            Assert.Null(keyInfo);
        }

        [Fact]
        public void SendEchoRetriesA5xxAndStopsAtOtherStatuses()
        {
            // Made without running its constructor, so no window is built just to call SendEcho.
            var form = (Form_Main)FormatterServices.GetUninitializedObject(typeof(Form_Main));
            // With the 503 failure SendEcho returns true and reports 503; with the 404 failure it
            // returns false and reports 404.
            foreach (var echo in new[] { new { Fail = "503:2", Sent = true, Code = 503 }, new { Fail = "404:1", Sent = false, Code = 404 } })
            {
                using (var cloud = new CloudStandIn(echo.Fail))
                {
                    var config = new CommunicationConfig();
                    config.Domain = cloud.Domain;
                    // The second element receives the status code the by-reference parameter holds
                    // after Invoke.
                    var args = new object[] { config, 0 };
                    Assert.Equal(echo.Sent, typeof(Form_Main).GetMethod("SendEcho", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args));
                    Assert.Equal(echo.Code, args[1]);
                }
            }
        }
    }
}
