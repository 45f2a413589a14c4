// Stand-in for the native pub/sub library's wrapper (Wrapper.AwsIot), which is not to be had.
// StartPubSub stands in for the cloud's IoT endpoint link: it connects over TCP to EndPoint
// ("host:port", the cloud stand-in), subscribes with the agent and printer IDs, calls DataCallback
// for each "REQUEST" line the cloud pushes, polls AbortCallback and returns 0 when asked to stop.
// CheckAgentKey stands for the maker's signature check on an agent key: it refuses every key.
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Wrapper
{
    public class AwsIot : IDisposable
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DataCallback();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool AbortCallback();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void LogCallback(int logId);

        // Log ids as the agent decodes them (category * 100000 + error number).
        private const int SUBSCRIBE_CALLBACK = 100000;
        private const int DISCONNECTED_CALLBACK = 400000;
        private const int PUBSUB_SUCCESS = 0;
        private const int PUBSUB_ERROR_FAILURE = -1;
        private const int PUBSUB_ERROR_DISCONNECTED = -3;
        private const int POLL_INTERVAL = 500;

        private bool _logout;
        // Kept as Delegate: Mono hands back the caller's own delegate for a pointer made from one.
        private Delegate _data;
        private Delegate _abort;
        private Delegate _log;

        public void SetLogout(bool logout)
        {
            _logout = logout;
        }

        public void SetCallback(IntPtr dataCallback, IntPtr abortCallback, IntPtr logCallback)
        {
            _data = Marshal.GetDelegateForFunctionPointer(dataCallback, typeof(DataCallback));
            _abort = Marshal.GetDelegateForFunctionPointer(abortCallback, typeof(AbortCallback));
            _log = Marshal.GetDelegateForFunctionPointer(logCallback, typeof(LogCallback));
        }

        public bool HasCallbackPtr()
        {
            return _data != null && _abort != null && _log != null;
        }

        public int StartPubSub(string agentId, string printerSerial, string privateKey, string cert, string endpoint,
                               string proxy, int proxyPort, string proxyUserName, string proxyPassword)
        {
            if (!File.Exists(privateKey) || !File.Exists(cert))
            {
                return PUBSUB_ERROR_FAILURE;
            }
            try
            {
                var uri = new Uri("tcp://" + endpoint);
                using (var client = new TcpClient(uri.Host, uri.Port))
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream))
                using (var writer = new StreamWriter(stream) { AutoFlush = true })
                {
                    writer.WriteLine("SUBSCRIBE " + agentId + " " + printerSerial);
                    _log.DynamicInvoke(SUBSCRIBE_CALLBACK);
                    client.ReceiveTimeout = POLL_INTERVAL;
                    while (!(bool)_abort.DynamicInvoke())
                    {
                        string line;
                        try
                        {
                            line = reader.ReadLine();
                        }
                        catch (IOException)
                        {
                            continue; // timeout: poll the abort flag again
                        }
                        if (line == null)
                        {
                            _log.DynamicInvoke(DISCONNECTED_CALLBACK);
                            return PUBSUB_ERROR_DISCONNECTED;
                        }
                        if (line == "REQUEST")
                        {
                            writer.WriteLine("DONE " + _data.DynamicInvoke());
                        }
                    }
                }
                return PUBSUB_SUCCESS;
            }
            catch (Exception e)
            {
                if (_logout)
                {
                    Console.WriteLine("[AwsIot] " + e.Message);
                }
                return PUBSUB_ERROR_FAILURE;
            }
        }

        public bool CheckAgentKey(string key)
        {
            return false;
        }

        public void Dispose()
        {
            _data = null;
            _abort = null;
            _log = null;
        }
    }
}
