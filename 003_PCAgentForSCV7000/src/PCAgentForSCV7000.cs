/*
 * Runs the SC-V7000 agent's lifecycle. The constructor loads command-line options and sets up
 * logging. OnStart loads the encrypted configuration, fills the fixed JSON header and wires a
 * CommunicationManager to callbacks. It then starts a background task that, each cycle, polls the
 * gateway through StatusMonitor, builds JSON with JsonGenerator and queues it for sending. The
 * pub/sub layer can also ask for real-time data through DataCallback, and every JSON build is
 * serialized by one named mutex. OnStop reverses this in a fixed order: agent-off data, monitoring
 * task, native pub/sub, communication manager, then log cleanup.
 */
using System;
using System.Collections.Generic;
using Gateway.DB;
using Gateway.Log;
using Newtonsoft.Json;

/// <summary>
/// PCAgentForSCV7000
/// Having main routine
/// </summary>
namespace PCAgentForSCV7000
{
    /// <summary>
    /// Instance state shared between threads: _startUp and the two last-send times are read and
    /// written by the monitoring task and the data callback, _abortPubSubFlag is polled by the
    /// pub/sub layer through AbortCallback, and the static _MonitoringStop is set by OnStop and
    /// consumed inside MakeJsonAndSend. The LogCallback ids are multiples of 100000 with an error
    /// number added to them, and the last-send times start at tick zero so that the first cycle
    /// counts as overdue.
    /// </summary>
    public class PCAgentForSCV7000
    {
        // ------- <private constant> --------

        // Subscribe thread callback
        private const int SUBSCRIBE_CALLBACK = 100000;
        // Subscribe thread callback invalid data callback
        private const int SUBSCRIBE_INVALID_SERVER_DATA = 100001;

        // Publish thread callback
        private const int PUBLISH_CALLBACK = 200000;
        // Std err
        private const int PUBLISH_CALLBACK_RC = 300000;
        // Disconnected callback
        private const int DISCONNECTED_CALLBACK = 400000;
        // Reconnected callback
        private const int RECONNECT_CALLBACK = 500000;
        // Resubscribed callback
        private const int RESUBSCRIBE_CALLBACK = 600000;

        // ------- <private variable> --------

        // Flag for end of pubsub
        private bool _abortPubSubFlag = false;
        // AppStartOption
        private AppStartOption _optionObj = null;
        // CommunicationManager
        private CommunicationManager _communicationManager = null;
        // StatusMonitor
        private StatusMonitor _gatewayDBMonitor = null;
        // JsonGenerator
        private JsonGenerator _jsonGenerator = null;
        // SuspendDisabler
        private SuspendDisabler _suspendDisabler = null;

        // Loop flag
        private bool _startUp = true;
        // Last send datetime (day)
        private DateTime _dayLastSend = new DateTime(0);
        // Last send datetime (hour)
        private DateTime _hourLastSend = new DateTime(0);

        // ------- <public constant> --------

        // Application name
        public static readonly string APP_NAME = "DC Agent for SC-V7000";
        // Agent ID
        private static readonly int AGETN_TYPE_ID = 15;

        /// <summary>
        /// Log filter.
        /// </summary>
        public static readonly string LOG_FLAG = "DCAV7";

        // ------- <static variable> --------

        // The task to be used at the time of lifesigm and db monitoring
        private static System.Threading.Tasks.Task<int> _dbMonitoringTask = null;
        // Flag for end of _dbMonitoringTask
        private static bool _MonitoringStop = false;

        // Mutex identifier
        private static string _mutexText = "DCAgent.SCV7000.MainThread.Mutex";
        // Mutex for generate json processing
        private static System.Threading.Mutex _generateJsonMutex = new System.Threading.Mutex(false, _mutexText);

        // ------- <public constant> --------

        // Count of delete limit for log
        public static readonly int LOG_SAVE_LIMIT = 60;
        // Count of delete limit for json
        public static readonly int JSON_SAVE_LIMIT = 30;

        // ------- <public function> --------

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="args"></param>
        public PCAgentForSCV7000(String[] args)
        {
            // Output goes to the console here because LogManager is not initialized until further
            // down.
            Console.WriteLine("DC Agent for SC-V7000> Initialize.");
            string argsString = "args -> ";
            foreach (var arg in args)
            {
                argsString += arg + " ";
            }

            // Common Option parameter settings
            string errorString = "";
            // Options are parsed before anything else, because the log mode, level filter,
            // test-output switch and JSON dump switch all come from this object.
            _optionObj = AppStartOption.GetInstance();
            // A false result is only recorded here and written to the log below, once logging is
            // available.
            bool result = _optionObj.SetOptionParam(args, out errorString);

            // Make Redist DCAgentConfig Directory
            System.IO.Directory.CreateDirectory(Common.Path.GetConfigDirectory());

            // Log initialization setting
            try
            {
                // A failure here does not stop startup: the exception message is handed to
                // OutputLogF, and the rest of the constructor still runs.
                LogManager.Init(_optionObj.LogModeSetting, _optionObj.LogLevelFilter, _optionObj.LogOutputInformation, LOG_FLAG, APP_NAME);
                // Tests that all output messages can be output
                if (_optionObj.LogTestOutput)
                {
                    // Runs only when the test-output option is set, to check that every message
                    // can be written in the chosen mode.
                    LogManager.AllOutputMessage();
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message, LogLevel.ERR);
            }

            // For optional parameter error log output
            if (!result)
            {
                // An option parse error is logged at INFO level and startup goes on with whatever
                // SetOptionParam managed to set.
                LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorString, LogLevel.INFO);
            }

            // JSON dump file initialization setting
            if (_optionObj.DumpJsonOrg)
            {
                // The dump module is set up only when raw JSON dumping is enabled, which matches
                // the DumpJsonOrg checks made before every dump below.
                Gateway.Log.Dump.Init(APP_NAME);
            }
        }

        /// <summary>
        /// OnStart
        /// </summary>
        /// <param name="args"></param>
        public void OnStart(String[] args)
        {
            string argsString = "args -> ";
            foreach (var arg in args)
            {
                argsString += arg + " ";
            }

            Console.WriteLine("DC Agent for SC-V7000> OnStart()");
            // Logs the start of OnStart.
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "> OnStart", LogLevel.INFO);

            // Initialization
            _abortPubSubFlag = false;
            // Both flags are reset so that a start after an earlier OnStop aborts nothing and tags
            // the first periodic cycle with APP_START again.
            _startUp = true;

            // The SuspendDisabler is held until the end of OnStop, where it is disposed.
            _suspendDisabler = new SuspendDisabler();

            string configFile = Common.Path.GetConfigFile();
            // ConfigManager is used inside a using block here and in every other place it is read
            // or written.
            using (Configuration.ConfigManager instance = Configuration.ConfigManager.GetInstance())
            {
                // Read Config File
                if (instance.ReadCryptedConfigFile(configFile, _optionObj.MakeConfigFile) != Configuration.ConfigManager.SUCCESS)
                {
                    LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Fatal. Get Config", LogLevel.INFO);
                    // StopMyself ends the process at once through Environment.Exit, so nothing
                    // after this call runs when the config cannot be read.
                    StopMyself();
                }
                // A communication status of IS_NONE in the loaded config also ends the process
                // before any manager is created.
                if (instance.AppConfig.Common.CommunicationStatus == Configuration.FunctionStatus.IS_NONE)
                {
                    LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "> Stop Myself", LogLevel.INFO);
                    StopMyself();
                }

                // Set fixed Json information
                var os = Environment.OSVersion;
                // OS and agent version fields are refreshed on every start from the running system
                // and from the file version of the executing assembly.
                instance.AppConfig.JsonHeader.OSVersion = os.Version.ToString();
                instance.AppConfig.JsonHeader.OSProductType = 1;
                instance.AppConfig.JsonHeader.OSServicePack = os.ServicePack;
                System.Diagnostics.FileVersionInfo ver =
                    System.Diagnostics.FileVersionInfo.GetVersionInfo(
                        System.Reflection.Assembly.GetExecutingAssembly().Location);
                instance.AppConfig.JsonHeader.AgentVersion = ver.FileVersion;
                // Identity fields are set only when AgentCode is empty, so an AgentCode already
                // held in the config is kept across starts.
                if (string.IsNullOrEmpty(instance.AppConfig.JsonHeader.AgentCode))
                {
                    instance.AppConfig.JsonHeader.AgentCode = Guid.NewGuid().ToString();
                    instance.AppConfig.JsonHeader.AgentTypeID = AGETN_TYPE_ID;
                    instance.AppConfig.JsonHeader.RegionCode = "";
                    instance.AppConfig.JsonHeader.CountryCode = "";
                }

                // One-time reset: when the flag is false, the four send-history dictionaries are
                // replaced with empty ones and the flag is set, so later starts skip this block.
                if (instance.AppConfig.Common.V110_MainteHistoryReset == false)
                {
                    instance.AppConfig.JsonDataHistory.LastChangeDatePartsSendList = new Dictionary<string, DateTime>();
                    instance.AppConfig.JsonDataHistory.LatestNonOfflineStatusDirectory = new Dictionary<int, DateTime>();
                    instance.AppConfig.JsonDataHistory.LatestStatustDictionary = new Dictionary<int, DateTime>();
                    instance.AppConfig.JsonDataHistory.LifetimePartsSendList = new Dictionary<string, Configuration.PartsSendList>();
                    instance.AppConfig.Common.V110_MainteHistoryReset = true;
                }

                // Communication Manager
                _communicationManager = new CommunicationManager();
                // Initialize Communication Manager
                _communicationManager.Init(
                    instance.AppConfig.Communication,
                    new Communication.PubSubDataCallbackDelegate(DataCallback),
                    new Communication.PubSubAbortCallbackDelegate(AbortCallback),
                    new Communication.LogCallbackDelegate(LogCallback),
                    (_optionObj.LogModeSetting == Gateway.Log.LogMode.ConsoleOut)
                    );

                // Monitor thread activation here
                _gatewayDBMonitor = new StatusMonitor();
                // Gateway DB Initialize
                _gatewayDBMonitor.Init();

                // CommunicationManager.Init above registers DataCallback, which serves real-time
                // requests, AbortCallback, which reports the stop flag, and LogCallback, which
                // turns numeric ids into log lines. Its last argument is true only in console log
                // mode.
                _jsonGenerator = JsonGenerator.GetInstance();
                if (_jsonGenerator.Init() != JsonGenerator.SUCCESS)
                {
                    LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Fatal. Initiailze JSON module", LogLevel.INFO);
                    // When the generator cannot start, OnStop runs right away and the monitoring
                    // task is never created, so _dbMonitoringTask stays null.
                    OnStop();
                    return;
                }

                // call DB monitor task
                _MonitoringStop = false;
                // The stop flag is cleared before the task starts. The task receives the three
                // managers as arguments and runs StartDbMonitoring until that method returns.
                _dbMonitoringTask = System.Threading.Tasks.Task.Run(() => StartDbMonitoring(_communicationManager, _gatewayDBMonitor, _jsonGenerator));
            }
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "> Initilaze Complete", LogLevel.INFO);
        }

        /// <summary>
        /// OnStop
        /// </summary>
        public void OnStop()
        {
            // The order below matters. Agent-off data is sent while the communication manager
            // still exists, the monitoring task is stopped before the native pub/sub layer, and
            // logging is disposed only after its last message.
            Console.WriteLine("DC Agent for SC-V7000> OnClose()");

            // Send Agent OFF data
            SendAgentOnOff(false, _communicationManager);

            if (_dbMonitoringTask != null)
            {
                LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "OnClose().StopMonitoringThread", LogLevel.INFO);
                // Setting the flag makes the next MakeJsonAndSend return ERROR_STOP_PROCESS, or
                // ends the loop at its post-cycle check.
                _MonitoringStop = true;
                if (_dbMonitoringTask.IsCompleted == false)
                {
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Wait()", LogLevel.INFO);
                    // Wait for processing
                    // timeout 5000ms
                    if (_dbMonitoringTask.Wait(5000) == false)
                    {
                        LogManager.OutputLogW("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Wait Timeout", LogLevel.WARN);
                    }
                }
                else
                {
                    LogManager.OutputLogW("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Thread is already stopped.", LogLevel.WARN);
                }
                // The reference is dropped whether or not the task finished within the timeout.
                _dbMonitoringTask = null;
            }

            // Pubsub独自関数の停止処理
            if (FinishNative() == false)
            {
                // FinishNative sets the abort flag and polls for up to about two seconds. A false
                // result is logged, and disposal below goes ahead anyway.
                LogManager.OutputLogW("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Cannont stop Pubsub thread. Force destroy.", LogLevel.ERR);
            }

            if (_communicationManager != null)
            {
                // Disposed only after FinishNative, so the native side has had its chance to see
                // the abort flag first.
                _communicationManager.Dispose();
                _communicationManager = null;
            }

            // Delete old log files
            var ret = LogManager.DeleteOldFiles(LOG_SAVE_LIMIT);
            // LOG_SAVE_LIMIT (60) and JSON_SAVE_LIMIT (30) are passed as the retention limits, and
            // each call's return value is logged.
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Delete Old Log files = " + ret, LogLevel.INFO);

            // Delete old Json log files
            ret = Dump.DeleteOldDumpFiles(JSON_SAVE_LIMIT);
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Delete Old Json files = " + ret, LogLevel.INFO);

            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "> OnStop", LogLevel.INFO);
            // Last log write: LogManager is disposed here, so nothing after this point logs.
            LogManager.Dispose();

            if (_suspendDisabler != null)
            {
                // The SuspendDisabler created in OnStart is released last.
                _suspendDisabler.Dispose();
                _suspendDisabler = null;
            }
        }

        // ------- <private function> --------

        /// <summary>
        /// Task to create and send json
        /// </summary>
        /// <param name="communicationManager">Communication manager object</param>
        /// <param name="gatewayDBMonitor">Monitor object for Gateway DB</param>
        /// <param name="jsonGenerator">Generator object for JSON</param>
        /// <returns></returns>
        private int StartDbMonitoring(CommunicationManager communicationManager, StatusMonitor gatewayDBMonitor, JsonGenerator jsonGenerator)
        {
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Start Monitoring Thread", LogLevel.INFO);
            // The interval is read once when the task starts, so later config changes do not apply
            // until the next OnStart. The value goes to Thread.Sleep, so it is in milliseconds.
            int monitorInterval = -1;
            using (Configuration.ConfigManager instance = Configuration.ConfigManager.GetInstance())
            {
                monitorInterval = instance.AppConfig.Common.MonitorInterval;
            }

            Configuration.FunctionStatus stat = Configuration.FunctionStatus.IS_OK;
            Configuration.FunctionStatus comm = Configuration.FunctionStatus.IS_OK;
            // Each cycle computes which periodic flags are due, gathers data and sends it, logs
            // the outcome, stores both statuses in the config file, updates the send times, checks
            // the stop flag and then sleeps.
            while (true)
            {
                DataType dataType = MakeDataType();
                // This call and the real-time path in SendRealTimeData share the named mutex, so a
                // data callback arriving during a cycle waits until the cycle has finished.
                int ret = MakeJsonAndSend(communicationManager, gatewayDBMonitor, jsonGenerator, dataType, out stat, out comm);
                // A stop request seen inside MakeJsonAndSend leaves the loop at once, with no
                // config write and no time update for this cycle.
                if (ret == StatusMonitor.ERROR_STOP_PROCESS)
                {
                    // When the termination process is requested.
                    break;
                }
                else if (stat == Configuration.FunctionStatus.OPERATION_NG)
                {
                    string str_ret = null;
                    // StartDbMonitoring and SendRealTimeData decode stat and comm the same way.
                    // stat is OPERATION_NG only when the gateway query itself failed.
                    if (ret == StatusMonitor.ERROR_GATEWAY_NOT_START)
                    {
                        str_ret = "Gateway is not start yet.";
                    }
                    else
                    {
                        str_ret = "Failed to call gateway(" + ret + ")";
                    }
                    LogManager.OutputLogW("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, str_ret, LogLevel.INFO);
                }
                else if (stat == Configuration.FunctionStatus.OPERATION_OK && comm == Configuration.FunctionStatus.IS_OK)
                {
                    // Reached when the generator returned a positive code other than SUCCESS.
                    // MakeJsonAndSend then leaves comm as IS_OK and sends nothing.
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "No Update", LogLevel.INFO);
                }
                else if (stat == Configuration.FunctionStatus.OPERATION_OK && comm == Configuration.FunctionStatus.OPERATION_NG)
                {
                    LogManager.OutputLogE("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to communication with the main server", LogLevel.INFO);
                }
                else if (stat != Configuration.FunctionStatus.OPERATION_OK || comm != Configuration.FunctionStatus.OPERATION_OK)
                {
                    // Catch-all branch. It also covers the offline case, where stat stays IS_OK.
                    // When both statuses are OPERATION_OK, which means a successful send, no
                    // branch matches and nothing is logged.
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Check Update", LogLevel.INFO);
                }

                using (Configuration.ConfigManager instance = Configuration.ConfigManager.GetInstance())
                {
                    // Save config file
                    instance.AppConfig.Common.GatewayStatus = stat;
                    instance.AppConfig.Common.CommunicationStatus = comm;
                    // Both statuses are saved to the encrypted config on every cycle that did not
                    // end with a stop request.
                    instance.WriteCryptedConfigFile(Common.Path.GetConfigFile());
                }

                // Send times move forward even when sending failed, so an overdue daily or hourly
                // cycle is not retried until its interval has passed again.
                UpdatePeriodicalTime(dataType);

                // Second stop check, for a request that arrives after MakeJsonAndSend has
                // returned. A request made during the sleep is seen only on the next cycle.
                if (_MonitoringStop)
                {
                    break;
                }

                // sleep
                System.Threading.Thread.Sleep(monitorInterval);
            }

            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Stop Monitoring Thread", LogLevel.INFO);
            return 0;
        }

        /// <summary>
        /// Retrieves real-time data and sends JSON
        /// </summary>
        /// <param name="communicationManager">Communication manager object</param>
        /// <param name="gatewayDBMonitor">Monitor object for Gateway DB</param>
        /// <param name="jsonGenerator">Generator object for JSON</param>
        /// <returns></returns>
        private int SendRealTimeData(CommunicationManager communicationManager, StatusMonitor gatewayDBMonitor, JsonGenerator jsonGenerator)
        {
            // The BUSY starting value is always replaced by one of the three results below.
            int ret = Communication.PUBSUB_ERROR_BUSY;
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Start ReadTime Data Send", LogLevel.INFO);

            // Real-time requests never set the periodic flags or APP_START, and they do not change
            // the last-send times or the config file.
            DataType dataType = DataType.REAL_TIME;
            Configuration.FunctionStatus stat = Configuration.FunctionStatus.IS_OK;
            Configuration.FunctionStatus comm = Configuration.FunctionStatus.IS_OK;

            int result = MakeJsonAndSend(communicationManager, gatewayDBMonitor, jsonGenerator, dataType, out stat, out comm);
            // Maps the StatusMonitor result to a pub/sub code: SUCCESS becomes PUBSUB_SUCCESS,
            // ERROR_GATEWAY_NOT_START becomes PUBSUB_ERROR_DISCONNECTED, and any other code,
            // including ERROR_STOP_PROCESS, becomes PUBSUB_ERROR_FAILURE.
            if (result == StatusMonitor.SUCCESS)
            {
                // Success
                ret = Communication.PUBSUB_SUCCESS;
            }
            else if (result == StatusMonitor.ERROR_GATEWAY_NOT_START)
            {
                // Gateway is not start yet.
                ret = Communication.PUBSUB_ERROR_DISCONNECTED;
            }
            else
            {
                // Other Failure
                ret = Communication.PUBSUB_ERROR_FAILURE;
            }

            // log for communication
            if (stat == Configuration.FunctionStatus.OPERATION_NG)
            {
                string str_ret = null;
                // For REAL_TIME, an offline gateway returns early with stat still IS_OK, so that
                // case logs "Check Update" further down and not this message.
                if (result == StatusMonitor.ERROR_GATEWAY_NOT_START)
                {
                    str_ret = "Gateway is not start yet.";
                }
                else
                {
                    str_ret = "Failed to call gateway(" + result + ")";
                }
                LogManager.OutputLogW("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, str_ret, LogLevel.INFO);
            }
            else if (stat == Configuration.FunctionStatus.OPERATION_OK && comm == Configuration.FunctionStatus.IS_OK)
            {
                LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "No Update", LogLevel.INFO);
            }
            else if (stat == Configuration.FunctionStatus.OPERATION_OK && comm == Configuration.FunctionStatus.OPERATION_NG)
            {
                LogManager.OutputLogE("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to communication with the main server", LogLevel.INFO);
            }
            else if (stat != Configuration.FunctionStatus.OPERATION_OK || comm != Configuration.FunctionStatus.OPERATION_OK)
            {
                LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Check Update", LogLevel.INFO);
            }

            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Finish ReadTime Data Send", LogLevel.INFO);
            return ret;
        }

        /// <summary>
        /// Callback when data is sent
        /// </summary>
        /// <returns></returns>
        private int DataCallback()
        {
            // Called by the communication manager's pub/sub thread, not by the monitoring task. It
            // uses the same fields that OnStart set, and its return value is the pub/sub code from
            // SendRealTimeData.
            int communicationStatus = SendRealTimeData(_communicationManager, _gatewayDBMonitor, _jsonGenerator);
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "PubSubCallback in main. (ret: " + communicationStatus + ")", LogLevel.INFO);
            return communicationStatus;
        }

        /// <summary>
        /// Callback when data is sent to abort
        /// </summary>
        /// <returns></returns>
        private bool AbortCallback()
        {
            // Polled by the communication manager. It turns true only in FinishNative.
            return _abortPubSubFlag;
        }

        /// <summary>
        /// Called when exiting publish / subscribe
        /// </summary>
        /// <returns></returns>
        private bool FinishNative()
        {
            // The flag is set before polling, so the native side sees the abort request while this
            // method waits.
            _abortPubSubFlag = true;
            // Polls at most 10 times with 200 ms between checks, so it waits about 2 seconds in
            // all. For example, if NativeFinish turns true on the third check, the method returns
            // true after about 400 ms.
            for (int i = 0; i < 10; ++i)
            {
                if (_communicationManager == null)
                {
                    // A missing manager leaves the loop and ends in false, just like a timeout
                    // does.
                    break;
                }
                else if (_communicationManager.NativeFinish)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(200);
            }
            return false;
        }

        /// <summary>
        /// Callback to receive log output from CommuncationManger.
        /// NOTE: id is a multiple of 100000 and the remainder indicates the error
        /// </summary>
        /// <param name="logId"></param>
        private void LogCallback(int logId)
        {
            // Integer division drops the remainder. For example, 200003 / 100000 * 100000 gives an
            // id of 200000 (PUBLISH_CALLBACK) and an errNo of 3, and 100001 gives the subscribe id
            // with errNo 1, which is logged as invalid received data.
            int id = logId / SUBSCRIBE_CALLBACK * SUBSCRIBE_CALLBACK;
            int errNo = logId - id;
            // Ids that match none of the branches, such as 300000 (PUBLISH_CALLBACK_RC), produce
            // no log output.
            if (id == SUBSCRIBE_CALLBACK)
            {
                if (errNo == 0)
                {
                    LogManager.OutputLogI("[PubSub] SubscribeCallback()", "Start Subscribe()", LogLevel.INFO);
                }
                else
                {
                    LogManager.OutputLogE("PubSub.SubscribeCallback()", "Invalid recieved data", LogLevel.INFO);
                }
            }
            else if (id == PUBLISH_CALLBACK)
            {
                // Only the publish branch reports the remainder, as the error number in the
                // message.
                LogManager.OutputLogE("[PubSub] RunPublish()", "Error: " + errNo, LogLevel.WARN);
            }
            else if (id == DISCONNECTED_CALLBACK)
            {
                LogManager.OutputLogI("[PubSub] DisconnectCallback()", "Start DisconnectCallback()", LogLevel.INFO);
            }
            else if (id == RECONNECT_CALLBACK)
            {
                LogManager.OutputLogI("[PubSub] ReconnectCallback()", "Start ReconnectCallback()", LogLevel.INFO);
            }
            else if (id == RESUBSCRIBE_CALLBACK)
            {
                LogManager.OutputLogI("[PubSub] ResubscribeCallback()", "Start ResubscribeCallback()", LogLevel.INFO);
            }
        }

        /// <summary>
        /// Compose and submit on / off data
        /// </summary>
        /// <param name="agentOn">Tatue when starting the application(true)/ Tatue when completed(false)</param>
        private void SendAgentOnOff(bool agentOn, CommunicationManager communicationManager)
        {
            Dictionary<string, string> extra = null;
            // APP_START is sent on agent start and APP_END on agent stop.
            DataType dataType = DataType.APP_START;
            if (!agentOn)
            {
                dataType = DataType.APP_END;
            }

            using (Configuration.ConfigManager instance = Configuration.ConfigManager.GetInstance())
            {
                // Nothing is sent unless the serial number, model name and manufacturer are all
                // present in the JSON header. These early returns happen before the mutex is
                // taken.
                if (string.IsNullOrEmpty(instance.AppConfig.JsonHeader.SerialNumber))
                {
                    return;
                }
                if (string.IsNullOrEmpty(instance.AppConfig.JsonHeader.ModelName))
                {
                    return;
                }
                if (string.IsNullOrEmpty(instance.AppConfig.JsonHeader.Manufacturer))
                {
                    return;
                }
            }

            // Taken after the header checks, so an early return leaves the mutex untouched. Every
            // exit path after this point releases it in the finally block.
            _generateJsonMutex.WaitOne();
            int ret = StatusMonitor.ERROR_FATAL;

            try
            {
                // Get timestamp
                DateTime dt = DateTime.Now;
                // The timestamp has 17 digits, down to the millisecond, and is used only in the
                // dump file name.
                string strTimestamp = dt.ToString("yyyyMMddHHmmssfff");

                // Create realtime / event / periodic data
                string realTimeJsonString = null;
                string eventJsonString = null;
                string periodicJsonString = null;
                // No gateway data and no extra entries are passed, so the generator builds the
                // on/off JSON from the data type alone.
                ret = _jsonGenerator.GenerateJson(null, extra, dataType,
                    out realTimeJsonString, out eventJsonString, out periodicJsonString);
                // A negative generator result ends the method after logging. The finally block
                // still releases the mutex.
                if (ret < JsonGenerator.SUCCESS)
                {
                    LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to generate AgentOn or Off json.", LogLevel.ERR);
                    return;
                }

                // Dump Json original file
                if (_optionObj.DumpJsonOrg && eventJsonString != null)
                {
                    // Only the event JSON is dumped on this path, with the "E" type prefix.
                    string jsonFileName = "E_" + Common.Convert.ConvertDataTypeToString("E", dataType) + "_{" + strTimestamp + "}_";
                    Gateway.Log.Dump.JsonFile(jsonFileName, eventJsonString);
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Dump json", LogLevel.INFO);
                }


                // Data is sent only when the result equals StatusMonitor.SUCCESS, so a positive
                // generator result sends nothing.
                if (ret == StatusMonitor.SUCCESS)
                {
                    int[] sendRet = SendAllJson(dt, communicationManager, realTimeJsonString, eventJsonString, periodicJsonString);
                    // Only index 1, the event queue result from SendAllJson, decides whether
                    // success or failure is logged.
                    if (sendRet[1] != Communication.SUCCESS)
                    {
                        LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to generate Agent json : " + agentOn.ToString(), LogLevel.ERR);
                    }
                    else
                    {
                        LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Send Agent json : " + agentOn.ToString(), LogLevel.WARN);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Fatal. " + ex.Message, LogLevel.ERR);
            }
            finally
            {
                // Released on every path after WaitOne, including when an exception is caught.
                _generateJsonMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// List the necessary information from the current time to the elapsed time.
        /// </summary>
        /// <returns></returns>
        private DataType MakeDataType()
        {
            // The result starts as NON_PERIODIC, and the day and hour flags are ORed onto it when
            // their intervals have passed.
            DataType type = DataType.NON_PERIODIC;

            int periodicIntervalDay = -1;
            int periodicIntervalHour = -1;
            // The two intervals are read again on each call, so changes to the config apply on the
            // next cycle.
            using (Configuration.ConfigManager instance = Configuration.ConfigManager.GetInstance())
            {
                periodicIntervalDay = instance.AppConfig.Common.PERIODIC_INTERVAL_DAY;
                periodicIntervalHour = instance.AppConfig.Common.PERIODIC_INTERVAL_HOUR;
            }

            // The interval is passed as the seconds part of the TimeSpan. With
            // PERIODIC_INTERVAL_DAY set to 86400, the day flag is set once at least 86400 seconds
            // have passed since _dayLastSend. Because _dayLastSend starts at tick zero, the first
            // cycle always sets it.
            if (DateTime.Now - _dayLastSend >= new TimeSpan(0, 0, periodicIntervalDay))
            {
                type |= DataType.PERIODIC_DAY;
            }
            // The hour flag works the same way on _hourLastSend. Both flags can be set in the same
            // cycle, for example on the first one.
            if (DateTime.Now - _hourLastSend >= new TimeSpan(0, 0, periodicIntervalHour))
            {
                type |= DataType.PERIODIC_HOUR;
            }
            LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DataType -> " + type, LogLevel.WARN);
            return type;
        }

        /// <summary>
        /// Update the last submission time of periodic data.
        /// </summary>
        /// <param name="dataType">Submission data type</param>
        private void UpdatePeriodicalTime(DataType dataType)
        {
            // Each time is reset to the moment of this call, not to the moment MakeDataType ran,
            // so the next interval is measured from the end of the cycle.
            if ((dataType & DataType.PERIODIC_DAY) == DataType.PERIODIC_DAY)
            {
                _dayLastSend = DateTime.Now;
            }
            if ((dataType & DataType.PERIODIC_HOUR) == DataType.PERIODIC_HOUR)
            {
                _hourLastSend = DateTime.Now;
            }
        }

        /// <summary>
        /// Task to create and send json
        /// </summary>
        /// <param name="communicationManager">Communication manager object</param>
        /// <param name="gatewayDBMonitor">Monitor object for Gateway DB</param>
        /// <param name="jsonGenerator">Generator object for JSON</param>
        /// <param name="collectType">Data type</param>
        /// <param name="gatewayStatus">Gateway status</param>
        /// <param name="communicationStatus">Communication status</param>
        private int MakeJsonAndSend(CommunicationManager communicationManager, StatusMonitor gatewayDBMonitor, JsonGenerator jsonGenerator, DataType collectType, out Configuration.FunctionStatus gatewayStatus, out Configuration.FunctionStatus communicationStatus)
        {
            // Taken before any work. Every return inside the try block passes through the finally
            // block that releases it.
            _generateJsonMutex.WaitOne();
            gatewayStatus = Configuration.FunctionStatus.IS_OK;
            communicationStatus = Configuration.FunctionStatus.IS_OK;
            // Empty by default. It is replaced only in the offline case, where it carries the
            // EXTRA_KEY_BE_OFFLINE marker.
            Dictionary<string, string> extra = new Dictionary<string, string>();

            int ret = StatusMonitor.ERROR_FATAL;

            try
            {
                Dictionary<Gateway.DB.GatewayTable, System.Object[]> dict;
                // dict is filled only by this call. In the offline case it is still passed to the
                // generator.
                ret = gatewayDBMonitor.GetUpdatedDB(collectType, out dict);
                if (ret == StatusMonitor.ERROR_GATEWAY_NOT_START)
                {
                    // An offline gateway is treated in two ways. A real-time request returns
                    // ERROR_GATEWAY_NOT_START, while a periodic cycle carries on with an offline
                    // marker and a SUCCESS result, so offline data still gets generated and sent.
                    if (collectType == DataType.REAL_TIME)
                    {
                        // real_time does not receive the issuing notification at offline.
                        return StatusMonitor.ERROR_GATEWAY_NOT_START;
                    }

                    // When there is no response from the gateway, transmit zero
                    extra = new Dictionary<string, string>{
                            {JsonParserStatusData.EXTRA_KEY_BE_OFFLINE, "dummy"}
                    };
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "[OFFLINE] Offline Detected", LogLevel.INFO);
                    // gatewayStatus stays IS_OK in the offline case, which is why the caller's
                    // "Check Update" branch handles it.
                    ret = StatusMonitor.SUCCESS;
                }
                else if (ret != StatusMonitor.SUCCESS)
                {
                    // Any other gateway error returns right away with OPERATION_NG, with nothing
                    // generated and nothing sent.
                    gatewayStatus = Configuration.FunctionStatus.OPERATION_NG;
                    return ret;
                }
                else
                {
                    LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Complete to get data from gateway.", LogLevel.INFO);
                    gatewayStatus = Configuration.FunctionStatus.OPERATION_OK;
                }

                // Get time
                DateTime dt = DateTime.Now;
                // One timestamp is shared by the dump file names and, through SendAllJson, by the
                // sent file names of this cycle.
                string strTimestamp = dt.ToString("yyyyMMddHHmmssfff");

                // Create realtime / event / periodic data
                string realTimeJsonString = null;
                string eventJsonString = null;
                string periodicJsonString = null;
                if (ret == StatusMonitor.SUCCESS)
                {
                    // APP_START stays on every periodic cycle until one send succeeds, because
                    // _startUp is cleared only after a successful send.
                    if (_startUp == true && collectType != DataType.REAL_TIME)
                    {
                        collectType |= DataType.APP_START;
                    }
                    ret = _jsonGenerator.GenerateJson(dict, extra, collectType, out realTimeJsonString, out eventJsonString, out periodicJsonString);
                    // A negative result counts as a communication failure and returns before the
                    // stop check and the send.
                    if (ret < JsonGenerator.SUCCESS)
                    {
                        communicationStatus = Configuration.FunctionStatus.OPERATION_NG;
                        return ret;
                    }
                    else if (ret == JsonGenerator.SUCCESS)
                    {
                        // Dumps are written only on an exact SUCCESS and only when raw dumping is
                        // enabled.
                        if (_optionObj.DumpJsonOrg)
                        {
                            string type = null;
                            string prefix = null;

                            // Event
                            if (!string.IsNullOrEmpty(eventJsonString))
                            {
                                if (collectType != DataType.REAL_TIME)
                                {
                                    type = "E";
                                }
                                prefix = "E_" + Common.Convert.ConvertDataTypeToString(type, collectType) + "_{" + strTimestamp + "}_";
                                // Only the dumped copy has each "" replaced by null. The string
                                // that is sent is not changed.
                                Gateway.Log.Dump.JsonFile(prefix, eventJsonString.Replace("\"\"", "null"));
                                LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Dump json", LogLevel.INFO);
                            }

                            // Periodic
                            if (!string.IsNullOrEmpty(periodicJsonString))
                            {
                                // For REAL_TIME, type stays null in both branches, so
                                // ConvertDataTypeToString receives null.
                                if (collectType != DataType.REAL_TIME)
                                {
                                    type = "P";
                                }
                                prefix = "P_" + Common.Convert.ConvertDataTypeToString(type, collectType) + "_{" + strTimestamp + "}_";
                                Gateway.Log.Dump.JsonFile(prefix, periodicJsonString.Replace("\"\"", "null"));
                                LogManager.OutputLogI("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Dump json", LogLevel.INFO);
                            }
                        }
                    }
                    else
                    {
                        // A positive result leaves communicationStatus as IS_OK and ret not equal
                        // to SUCCESS, so the send below is skipped.
                        communicationStatus = Configuration.FunctionStatus.IS_OK;
                    }
                }

                // Stop requested.
                if (_MonitoringStop)
                {
                    // The flag is cleared as the request is consumed here. The generated JSON is
                    // dropped and ERROR_STOP_PROCESS goes back to the caller.
                    _MonitoringStop = false;
                    return StatusMonitor.ERROR_STOP_PROCESS;
                }

                if (ret == StatusMonitor.SUCCESS)
                {
                    // Submit the data
                    int[] sendRet = SendAllJson(dt, communicationManager, realTimeJsonString, eventJsonString, periodicJsonString);
                    // The send counts as successful when any one of the three queue results is
                    // SUCCESS. For example, if only event JSON was produced and queued, the
                    // results are {ERROR_PARAM, SUCCESS, ERROR_PARAM}, which gives OPERATION_OK.
                    if ((sendRet[0] == Communication.SUCCESS) || (sendRet[1] == Communication.SUCCESS) || (sendRet[2] == Communication.SUCCESS))
                    {
                        communicationStatus = Configuration.FunctionStatus.OPERATION_OK;
                        ret = StatusMonitor.SUCCESS;
                        if (collectType != DataType.REAL_TIME)
                        {
                            // Only a non-real-time send clears _startUp, so a real-time callback
                            // cannot use up the APP_START tag.
                            _startUp = false;
                        }
                    }
                    else
                    {
                        // Reached when nothing was queued, for example when all three strings are
                        // empty, or when every queue call failed.
                        communicationStatus = Configuration.FunctionStatus.OPERATION_NG;
                        ret = StatusMonitor.ERROR_SEND_DATA;
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, ret is whatever value it held when the exception occurred:
                // ERROR_FATAL if nothing had run yet, otherwise the last code assigned.
                LogManager.OutputLogF("" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Fatal. " + ex.Message, LogLevel.ERR);
            }
            finally
            {
                // Released here whether the method returned, finished normally or caught an
                // exception.
                _generateJsonMutex.ReleaseMutex();
            }

            return ret;
        }

        /// <summary>
        /// Submit realtime / eventdata
        /// </summary>
        /// <param name="currentDateTime">Time</param>
        /// <param name="communicationManager">Communication manager object</param>
        /// <param name="realTimeDataStr">Value of the real-time data JSON string to send</param>
        /// <param name="eventDataStr">Value of the event data JSON string to send</param>
        /// <param name="periodicDataStr">Value of the periodic data JSON string to send</param>
        private int[] SendAllJson(DateTime currentDateTime, CommunicationManager communicationManager, string realTimeDataStr, string eventDataStr, string periodicDataStr)
        {
            // The result indexes are fixed: 0 is real-time, 1 is event and 2 is periodic. A slot
            // stays ERROR_PARAM when its string is null or empty.
            List<int> retArray = new List<int>
            { Communication.ERROR_PARAM, Communication.ERROR_PARAM, Communication.ERROR_PARAM };
            string strTimestamp = currentDateTime.ToString("yyyyMMddHHmmssfff");

            if (!string.IsNullOrEmpty(realTimeDataStr))
            {
                // Each item is named by its kind plus the 17-digit timestamp, and the slot holds
                // SetSendQueue's return code.
                retArray[0] = communicationManager.SetSendQueue(new SendItem("RealTime_" + strTimestamp + ".json", realTimeDataStr, SendTarget.REAL_TIME, currentDateTime));
            }
            if (!string.IsNullOrEmpty(eventDataStr))
            {
                retArray[1] = communicationManager.SetSendQueue(new SendItem("Event_" + strTimestamp + ".json", eventDataStr, SendTarget.EVENT, currentDateTime));
            }
            if (!string.IsNullOrEmpty(periodicDataStr))
            {
                retArray[2] = communicationManager.SetSendQueue(new SendItem("Periodic_" + strTimestamp + ".json", periodicDataStr, SendTarget.PERIODIC, currentDateTime));
            }

            // Callers read this array by the fixed indexes: MakeJsonAndSend checks all three, and
            // SendAgentOnOff checks only index 1.
            return retArray.ToArray();
        }

        /// <summary>
        /// Application self-destructing
        /// </summary>
        private void StopMyself()
        {
            // Ends the process with exit code 0. The calling method never gets control back.
            Environment.Exit(0);
        }
    }
}
