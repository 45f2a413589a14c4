/*
 * Wraps the two outside processes the end-to-end tests need. CloudStandIn starts a Python server
 * script on ports found free, using the credentials AgentConfig writes, and returns only after the
 * script's first output line. It reads what the server received from JSON files written into its
 * own temporary folder, and WaitFor polls those files until one matches. AgentRun starts the agent
 * alone under mono, or through a launch script with gateway message files. It gathers the agent's
 * stdout on a background reader and stops it with an empty line on stdin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the cloud stand-in (stubs/cloud/cloud.py) on free ports with its own folder of received bodies.
    /// </summary>
    public sealed class CloudStandIn : IDisposable
    {
        /// <summary>
        /// Four folders up from the test assembly: the folder that holds stubs/.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public readonly int Port = FreePort();
        public readonly string Out = Path.Combine(Path.GetTempPath(), "cloud_" + Guid.NewGuid().ToString("N"));
        private readonly Process _process;

        public string Domain { get { return "localhost:" + Port; } }

        public CloudStandIn(string fail = null)
        {
            // A second free port goes to --pubsub-port; --fail is added only when fail is given,
            // as UtilityTests does for the echo.
            string args = "\"" + Path.Combine(Root, "stubs/cloud/cloud.py") + "\" --port " + Port + " --pubsub-port " + FreePort() + " --out \"" + Out + "\""
                + " --auth-id agent-id --auth-password agent-password" + (fail == null ? "" : " --fail " + fail);
            _process = Process.Start(new ProcessStartInfo("python3", args) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the script prints its first line, which must name it, so tests send
            // only after the script has started.
            string line = _process.StandardOutput.ReadLine();
            Assert.Contains("cloud stand-in", line);
            // A background thread then drains the rest of stdout, so a full pipe cannot stall the
            // script.
            new Thread(() => _process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Received files in order: name and JSON content.
        /// </summary>
        public List<KeyValuePair<string, JObject>> Received()
        {
            // Sorted by file name; each file must hold valid JSON or JObject.Parse throws.
            return Directory.GetFiles(Out, "*.json").OrderBy(f => f)
                .Select(f => new KeyValuePair<string, JObject>(Path.GetFileName(f), JObject.Parse(File.ReadAllText(f)))).ToList();
        }

        public List<JObject> Reports(string kind)
        {
            return Received().Where(r => r.Key.Contains("-POST-s_devices_statuses_" + kind + "-200")).Select(r => r.Value).ToList();
        }

        public KeyValuePair<string, JObject> WaitFor(Func<KeyValuePair<string, JObject>, bool> match, int seconds = 60)
        {
            // Polls four times a second, so the default 60 seconds means up to 240 reads; the
            // timeout message lists every file received.
            for (int i = 0; i < seconds * 4; i++)
            {
                var found = Received().Where(match).ToList();
                if (found.Count > 0)
                {
                    return found[0];
                }
                Thread.Sleep(250);
            }
            throw new TimeoutException("the cloud stand-in received nothing of the kind; it has " + string.Join(", ", Received().Select(r => r.Key)));
        }

        public string Post(string path)
        {
            using (var client = new WebClient())
            {
                return client.UploadString("https://" + Domain + path, "");
            }
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            Directory.Delete(Out, true);
        }
    }

    /// <summary>
    /// The agent started the README way: through stubs/launch-agent.sh beside the gateway stand-in
    /// with message files, or alone (no gateway running). Enter (a line on stdin) stops it.
    /// </summary>
    public sealed class AgentRun : IDisposable
    {
        public static readonly string GatewayDb = "/usr/share/MIVOLIX/UV Flatbed Controller Gateway/gateway.FDB";
        private readonly Process _process;
        public string Output { get; private set; }

        public static string[] Samples()
        {
            return Directory.GetFiles(Path.Combine(CloudStandIn.Root, "stubs/Gateway/samples"), "*.json").OrderBy(f => f).ToArray();
        }

        public AgentRun(params string[] gatewayMessages)
        {
            File.Delete(GatewayDb);
            string agent = "-LM:TRACE -LL:2";
            // Through params, new AgentRun() passes an empty array, not null, and still uses the
            // launch script; only an explicit null runs the agent alone. Message paths follow the
            // agent options after --, each in quotes.
            var start = gatewayMessages == null
                ? new ProcessStartInfo("mono", "\"" + AgentStartStopTests.AgentExe + "\" " + agent)
                : new ProcessStartInfo(Path.Combine(CloudStandIn.Root, "stubs/launch-agent.sh"), agent + " -- " + string.Join(" ", gatewayMessages.Select(m => "\"" + m + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes Mono map Windows-style paths and case for the child process.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(start);
            var output = new System.Text.StringBuilder();
            // Each line is appended under the lock and Output is replaced by the whole text so
            // far; at end of stream Data is null and an empty line is added.
            _process.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); Output = output.ToString(); } };
            _process.BeginOutputReadLine();
        }

        public void Stop()
        {
            if (!_process.HasExited)
            {
                // An empty line is the Enter that stops the agent.
                _process.StandardInput.WriteLine();
                Assert.True(_process.WaitForExit(60000));
            }
        }

        public void Dispose()
        {
            // A failed test still stops the agent and the gateway stand-in, so they do not go on
            // rewriting the config of the next test.
            if (!_process.HasExited)
            {
                _process.StandardInput.WriteLine();
                _process.WaitForExit(60000);
            }
        }
    }
}
