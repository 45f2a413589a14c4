/*
 * Turns print-job rows from the gateway database into JobInfo JSON messages, each holding a
 * JobStart and a JobEnd object with per-colour ink amounts. CheckUpdate decides whether there is
 * anything new by comparing the first job row's finish time with the stored LastJobSend. MakeJson
 * then walks the job rows from the highest array index down. It hands single jobs to
 * MakeSingleJobJson, and grouped jobs to MakeMultiJobJson, which consumes the run of rows
 * belonging to the group. Both builders read fields through GetJobTableData and GetInkDot, and get
 * per-colour job ink from the InkAmountCalculator wrapper. They derive a maintenance figure
 * against the running job-ink sum kept in _totalJobInkUsage, then format the result through
 * MakeJobInfoJson. MakeJson loads that running sum from configuration at its start and writes it
 * back, with the send time, only when its loop runs to the end.
 */
using Gateway.Log;
using Gateway.DB;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Configuration;
using static PCAgentForSCV7000.Common;

using Newtonsoft.Json.Linq;
using Wrapper;

using System.Reflection;
using System.Globalization;

namespace PCAgentForSCV7000
{
    partial class JsonParserJobData : JsonDataParser
    {
        /// <summary>
        /// Key looked for in extraParam by MakeJobInfoJson; only its presence matters, and when
        /// present the JobName field carries the document name plus a print-mode suffix instead of
        /// an empty string.
        /// </summary>
        public static readonly string JOB_NAME_SEND = "JobNameSend";

        //channel1-7
        public static readonly string DB_JOB_INDEX = "JOB_INDEX";
        /// <summary>
        /// ISO 8601 text columns of a job_info row; GetJobTableData converts both, and CheckUpdate
        /// parses the finish column of the first row on its own.
        /// </summary>
        public static readonly string DB_JOB_START = "START_DATE_TIME";
        public static readonly string DB_JOB_FINISH = "FINISH_DATE_TIME";
        public static readonly string DB_JOB_DOCUMENT = "DOCUMENT_NAME";
        public static readonly string DB_JOB_STATUS = "JOB_STATUS";
        /// <summary>
        /// Read as doubles in inches; GetJobTableData rounds them to whole millimetres for the
        /// MediaAmount object.
        /// </summary>
        public static readonly string DB_JOB_PRINT_HEIGHT = "PRINT_HEIGHT";
        public static readonly string DB_JOB_PRINT_WIDTH = "PRINT_WIDTH";
        /// <summary>
        /// Read from the temperature_history row rather than from the job row, so every job in one
        /// MakeJson call reports the same head temperature.
        /// </summary>
        public static readonly string DB_JOB_HEAD_TEMP = "HEAD_TEMPERATURE";

        /// <summary>
        /// Columns of job_ink_usage rows: GetInkDot keeps the rows whose JOB_INDEX matches a job
        /// and keys the small, medium and large dot counts by INK_ID.
        /// </summary>
        public static readonly string DB_INK_ID = "INK_ID";
        public static readonly string DB_INK_USAGE = "INK_USAGE";
        public static readonly string DB_INK_DOT_S = "S_DOT_COUNT";
        public static readonly string DB_INK_DOT_M = "M_DOT_COUNT";
        public static readonly string DB_INK_DOT_L = "L_DOT_COUNT";

        //channel 8
        public static readonly string DB_PRINT_MODE = "PRINT_MODE";
        /// <summary>
        /// These hold the same column names as DB_JOB_PRINT_WIDTH and DB_JOB_PRINT_HEIGHT. As a
        /// result, the image size in inches given to the ink calculator and the media size in
        /// millimetres come from the same two values.
        /// </summary>
        public static readonly string DB_PRINT_WIDHT = "PRINT_WIDTH";
        public static readonly string DB_PRINT_HEIGHT = "PRINT_HEIGHT";

        public static readonly string DB_UPDATED = "UPDATED";

        public static readonly string DB_JOB_GROUP_INDEX = "JOB_GROUP_INDEX";

        /// <summary>
        /// Top-level key of each message MakeJson emits; its value is the object with JobStart and
        /// JobEnd built by MakeJobInfoJson.
        /// </summary>
        public static readonly string JSON_OBJECT_JOBINFO = "JobInfo";
        public static readonly string JSON_OBJECT_JOB_ST = "JobStart";
        /// <summary>
        /// MakeJobInfoJson writes JobIndex, DateTime and HeadTemperature into both JobStart and
        /// JobEnd, and writes JobName, Result, MediaAmount and InkAmount only into JobEnd.
        /// </summary>
        static readonly string JSON_KEY_DATETIME = "DateTime";
        static readonly string JSON_KEY_JOB_INDEX = "JobIndex";
        static readonly string JSON_KEY_JOB_NAME = "JobName";
        static readonly string JSON_KEY_HEAD_TEMP = "HeadTemperature";
        public static readonly string JSON_OBJECT_JOB_ED = "JobEnd";
        static readonly string JSON_KEY_RESULT = "Result";
        static readonly string JSON_OBJECT_MEDIA_AMOUNT = "MediaAmount";
        /// <summary>
        /// Keys of the MediaAmount object; unlike the index and temperature fields, their values
        /// are written as JSON numbers, not strings.
        /// </summary>
        static readonly string JSON_KEY_MEDIA_W = "w";
        static readonly string JSON_KEY_MEDIA_L = "l";
        /// <summary>
        /// Array key for the per-colour entries; each entry carries Color, Job, JobTotal and
        /// MainteTotal.
        /// </summary>
        static readonly string JSON_OBJECT_INK_AMOUNT = "InkAmount";
        static readonly string JSON_KEY_COLOR = "Color";
        static readonly string JSON_KEY_JOB = "Job";
        static readonly string JSON_KEY_JOB_TOTAL = "JobTotal";
        static readonly string JSON_KEY_MEINTE_TOTAL = "MainteTotal";

        /// <summary>
        /// Ink colours are numbered 0 to 9 throughout. GetInkDot requires exactly this many rows
        /// per job, and the calculator result, the JSON array and the running sums all have this
        /// many entries.
        /// </summary>
        static readonly int INK_COLOR_COUNT = 10;
        /// <summary>
        /// Ten colours times three dot sizes (small, medium, large) gives 30 values.
        /// </summary>
        static readonly int INK_DOT_DATA_SIZE = INK_COLOR_COUNT * 3;

        #region define multi job ID: Normal
        /// <summary>
        /// Result value for a finished job; MakeMultiJobJson also compares each member's mapped
        /// status with it to decide whether a group ended early.
        /// </summary>
        static readonly string MULTI_JOB_SUCCESS = "Completed";
        #endregion
        #region define multi job ID: Cancel 
        static readonly string MULTI_JOB_ABORT = "Aborted";
        static readonly string MULTI_JOB_CANCEL = "Canceled";
        #endregion

        /// <summary>
        /// Maps the lower-cased JOB_STATUS column to the Result value. GetJobTableData falls back
        /// to the empty-string entry for any status not listed. For example, "SUCCESS" becomes
        /// Completed, while an unlisted "paused" becomes Aborted.
        /// </summary>
        static readonly Dictionary<string, string> JOB_RESULT_DEFINITION = new Dictionary<string, string>()
        {
            {"success", MULTI_JOB_SUCCESS},
            {"abort", MULTI_JOB_ABORT},
            {"cancel", MULTI_JOB_CANCEL},
            {"", MULTI_JOB_ABORT},
        };


        /// <summary>
        /// <para>Parameter for calculate ink usage amount by integration.</para>
        /// </summary>
        static readonly Dictionary<int, PrintModeParams> PRINT_MODE_PARAMS = new Dictionary<int, PrintModeParams>()
        {
            /* unit of resolutionValue: dpi
                1 inch : 25.4 mm
             */
            {0, new PrintModeParams(1, 360, 720, -1, -1)},   // {0, "High Speed 360x720"}
            {1, new PrintModeParams(2, 720, 720, -1, -1)},   // {1, "Speed 720x720"}
            {2, new PrintModeParams(3, 720, 720, -1, -1)},   // {2, "Production 720x720"}
            {3, new PrintModeParams(4, 720, 1080, -1, -1)},  // {3, "Quality 720x1080"}
            {4, new PrintModeParams(5, 720, 1440, -1, -1)},  // {4, "High Quality 720x1440"}
            {5, new PrintModeParams(3, 720, 720, -1, -1)},   // {5, "Production 720x720Vr"}
            {6, new PrintModeParams(6, 720, 720, -1, -1)},   // {6, "Fine Production 720x720"}
            {7, new PrintModeParams(7, 720, 720, -1, -1)},   // {7, "Fine Standard 720x720"}
            {8, new PrintModeParams(9, 720, 720, -1, -1)},   // {8, "Fine Quality 720x720"}
            {9, new PrintModeParams(8, 720, 1440, -1, -1)},  // {9, "Fine Quality 720x1440"}
            {10, new PrintModeParams(10, 720, 1440, -1, -1)},  // {10, "Fine High Quality 720x1440"}
        };
        /// <summary>
        /// Mode passed to MakeJobInfoJson for grouped jobs, since each member is calculated with
        /// its own mode. It only selects the Custom Print Mode name and has no entry in
        /// PRINT_MODE_PARAMS.
        /// </summary>
        private static readonly int MULTI_PRINT_MODE_INDEX = -1;
        /// <summary>
        /// Suffixes for the job name. MakeJobInfoJson looks the mode up here outside its try block,
        /// so a mode with no entry throws to MakeJson and fails the whole batch.
        /// </summary>
        private static readonly Dictionary<int, string> PRINT_MODE_NAME = new Dictionary<int, string>()
        {
            {-1, "Custom Print Mode"},
            {0, "High Speed 360x720"},
            {1, "Speed 720x720"},
            {2, "Production 720x720"},
            {3, "Quality 720x1080"},
            {4, "High Quality 720x1440"},
            {5, "Production 720x720Vr"},
            {6, "Fine Production 720x720"},
            {7, "Fine Standard 720x720"},
            {8, "Fine Quality 720x720"},
            {9, "Fine Quality 720x1440"},
            {10, "Fine High Quality 720x1440"},
        };

        /// <summary>
        /// Running per-colour sum of job ink amounts, keyed 0 to 9. MakeJson reloads it from
        /// configuration at the start of each call, and CalcTotalMeinteInkUsageAmount adds each
        /// processed job to it. MakeJson stores it back only when its loop completes.
        /// </summary>
        private Dictionary<int, ulong> _totalJobInkUsage;
        /// <summary>
        /// Calculator that turns dot counts and print parameters into ink amounts; created by the
        /// constructor, prepared by Init and released by Dispose.
        /// </summary>
        private Wrapper.InkAmountCalculator _inkAmoutCalcWrapper;

        /// <summary>
        /// Group description that JobIsSingle returns for a job that is not single: the job index
        /// that opens the group and the job indexes belonging to it, in list order.
        /// </summary>
        class ExtractedJobGroup
        {
            public int JobGroupIndex;
            public List<int> JobIndexList;
            public ExtractedJobGroup()
            {
                // -1 means no group start has been set.
                JobGroupIndex = -1;
                JobIndexList = new List<int>();
            }

            /// <summary>
            /// MakeMultiJobJson treats the job with this index as the end of the group; an empty
            /// list yields -1.
            /// </summary>
            public int GetLastJobIndex()
            {
                if (JobIndexList.Count == 0)
                {
                    return -1;
                }

                return JobIndexList[JobIndexList.Count - 1];
            }
        }

        /// <summary>
        /// Only creates the calculator; Init is the separate step that prepares it.
        /// </summary>
        public JsonParserJobData(DataType type) : base(type)
        {
            _inkAmoutCalcWrapper = new Wrapper.InkAmountCalculator();
        }

        /// <summary>
        /// Returns false only when the calculator reference is null, which is the state after
        /// Dispose. A nonzero code from the calculator's own Init is logged with its error message,
        /// but the method still returns true.
        /// </summary>
        public bool Init()
        {
            if (_inkAmoutCalcWrapper == null)
            {
                return false;
            }

            var ret = _inkAmoutCalcWrapper.Init();

            if (ret != 0)
            {
                LogManager.OutputLogF(new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to Initialize CalcWrapper. Ret: ")
                    .Append(ret)
                    .Append(", ")
                    .Append(_inkAmoutCalcWrapper.GetErrMessage())
                    .ToString(),
                    LogLevel.ERR);
            }

            return true;
        }

        /// <summary>
        /// Clears the reference after releasing the calculator. Init then returns false, and
        /// CalcJobInkUsageAmount hits an exception inside its try and yields null.
        /// </summary>
        public void Dispose()
        {
			_inkAmoutCalcWrapper.Dispose();
            _inkAmoutCalcWrapper = null;
        }

        /// <summary>
        /// Decides whether MakeJson has new job data to send. Beyond the shared CommonCheckUpdate,
        /// it needs non-empty job_info, job_total_ink_usage and job_ink_usage arrays. It then
        /// compares only the first job_info row's finish time with the stored LastJobSend. MakeJson
        /// also requires temperature_history and job_group, so true here does not guarantee
        /// MakeJson accepts the same data.
        /// </summary>
        public override bool CheckUpdate(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam)
        {
            //check common info
            if (!CommonCheckUpdate(extraParam))
            {
                return false;
            }

            //check json data
            if (data == null)
            {
                return false;
            }

            if (!data.ContainsKey(GatewayTable.job_info) || !data.ContainsKey(GatewayTable.job_total_ink_usage) || !data.ContainsKey(GatewayTable.job_ink_usage))
            {
                return false;
            }

            if (data[GatewayTable.job_info].Length == 0 || data[GatewayTable.job_total_ink_usage].Length == 0 || data[GatewayTable.job_ink_usage].Length == 0)
            {
                return false;
            }

            try
            {
                // Only the first row is examined; a row of another type fails the cast, and the
                // catch turns that into false.
                DBDataFormatJobInfo jobInfo = (DBDataFormatJobInfo)data[GatewayTable.job_info][0];

                string timeStr = null;
                // A first row without the finish column counts as no update.
                if (!jobInfo.FindValue<string>(DB_JOB_FINISH, ref timeStr))
                {
                    return false;
                }

                // Only the formats in Connector.ISO8601DateTimeFormats are accepted; other text
                // throws and ends in the catch with false.
                DateTime finishDateTime = DateTime.ParseExact(timeStr, Connector.ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);

                using (ConfigManager config = ConfigManager.GetInstance())
                {
                    // A finish time equal to or earlier than the last send means nothing new;
                    // MakeJson sets LastJobSend to DateTime.Now when its loop completes.
                    if (finishDateTime <= config.AppConfig.JsonDataHistory.LastJobSend)
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception here is logged at DEBG2 and reported as no update rather than as
                // an error.
                LogManager.OutputLogF(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(), e.Message, LogLevel.DEBG2);

                return false;
            }

            return true;
        }

        /// <summary>
        /// <para>Make JSON object by DBDataFormat objects</para>
        /// </summary>
        /// <param name="data">DBDataObject array</param>
        /// <param name="extraParam">update data parameter</param>
        /// <param name="contents">JSON object(out)</param>
        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            // Returns ERROR_PARAM for a missing or empty input table and ERROR_FATAL when an
            // exception escapes the per-job loop; otherwise it returns SUCCESS. contents stays
            // null unless the loop runs to the end.
            contents = null;

            //check DBDataObject param and extraParam.
            if (data == null)
            {
                return ERROR_PARAM;
            }

            //check JOB_INFO, JOB_INK_USAGE
            if (!data.ContainsKey(GatewayTable.job_info) || !data.ContainsKey(GatewayTable.job_ink_usage) || !data.ContainsKey(GatewayTable.job_total_ink_usage)
                || !data.ContainsKey(GatewayTable.temperature_history) || !data.ContainsKey(GatewayTable.job_group))
            {
                return ERROR_PARAM;
            }

            // job_group may be empty (single jobs have no group rows); only its presence is required.
            if (data[GatewayTable.job_info].Length == 0 || data[GatewayTable.job_ink_usage].Length == 0 || data[GatewayTable.job_total_ink_usage].Length == 0
                || data[GatewayTable.temperature_history].Length == 0)
            {
                return ERROR_PARAM;
            }

            // Collects one JobInfo message per converted job or group; jobs that fail to convert
            // are skipped rather than failing the batch.
            List<JObject> jObjects = new List<JObject>();

            Dictionary<int, uint> totalJobInkAmountLatest = null; // add latest job ink usage
            using (ConfigManager config = ConfigManager.GetInstance())
            {
                // Works on a copy of the persisted running sum, so an early return or exception
                // leaves the stored value unchanged.
                _totalJobInkUsage = new Dictionary<int, ulong>(config.AppConfig.JsonDataHistory.TotalJobInkUsage);
            }

            try
            {
                object[] jobObj = data[GatewayTable.job_info];
                object[] jobInkObj = data[GatewayTable.job_ink_usage];
                // Only the first temperature_history row is used, and it supplies the head
                // temperature for every job in this call.
                DBDataFormatTemperatureHistory tempObj = (DBDataFormatTemperatureHistory)data[GatewayTable.temperature_history][0];
                // job_group rows are consulted only by JobIsSingle, to tell single jobs from
                // grouped ones.
                object[] printModeObj = data[GatewayTable.job_group];
                // A lookup or cast failure anywhere in this block, including this table, reaches
                // the catch below and makes the whole call return ERROR_FATAL.
                object[] inkTotalObj = data[GatewayTable.total_flushing_consumption];

                // Replaced by JobIsSingle's out value on every iteration before MakeMultiJobJson
                // reads it.
                ExtractedJobGroup eracted = new ExtractedJobGroup();
                // Walks job rows from the highest array index down. A grouped job consumes several
                // rows, so the loop index is moved to where the group's walk stopped, and the
                // decrement then continues below it.
                for (int i = jobObj.Length - 1; i >= 0; i--)
                {
                    JObject jobJson = null;

                    // JobIsSingle decides, from the job rows and the job_group rows, whether row i
                    // stands alone. Otherwise its out value describes the group handed to
                    // MakeMultiJobJson.
                    if (JobIsSingle(i, jobObj, printModeObj, out eracted))
                    {
                        //make single job json.
                        if (MakeSingleJobJson(i, extraParam, jobObj, jobInkObj, tempObj, inkTotalObj, out jobJson, out totalJobInkAmountLatest) == -1)
                        {
                            // -1 means this job could not be converted; it is dropped and the next
                            // row is tried.
                            continue;
                        }
                    }
                    else
                    {
                        int indexNext = i;
                        var retMultiJob = MakeMultiJobJson(i, extraParam, jobObj, eracted, jobInkObj, tempObj, inkTotalObj,out jobJson, out indexNext, out totalJobInkAmountLatest);

                        // For example, a group starting at row 9 that ends at row 7 gives
                        // nextIndex 7, so the next iteration uses row 6. If instead a job outside
                        // the group is found at row 6, nextIndex is also 7, so row 6 is still
                        // tried next, on its own.
                        i = indexNext;
                        if (retMultiJob == -1)
                        {
                            continue;
                        }
                        else if (retMultiJob == 0)
                        {
                            // 0 means the group has started but has reached neither its last
                            // member nor a non-completed status. The call returns SUCCESS with no
                            // contents and without saving LastJobSend or the running sum, so jobs
                            // already converted in this pass are offered again next time.
                            contents = null;

                            return SUCCESS;
                        }
                    }

                    // JSON_OBJECT_JOBINFO -> JSON_OBJECT_JOB_ST or JSON_OBJECT_JOB_END
                    var json = new JObject();
                    // Each message has the form {"JobInfo": {"JobStart": ..., "JobEnd": ...}} and
                    // wraps a copy of the builder's result.
                    json.Add(JSON_OBJECT_JOBINFO, new JObject(jobJson));
                    jObjects.Add(json);
                }
            }
            catch (Exception e)
            {
                // An exception here, such as a print mode outside the table or a missing input
                // table, abandons the whole batch without updating the stored send time or running
                // sum.
                LogManager.OutputLogF(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    e.Message,
                    LogLevel.DEBG2);

                return ERROR_FATAL;
            }

            using (ConfigManager config = ConfigManager.GetInstance())
            {
                // Reached only after the loop finishes. Stamping the current time makes
                // CheckUpdate reject rows finished before now, and the sums accumulated in this
                // pass become the starting point for the next call.
                config.AppConfig.JsonDataHistory.LastJobSend = DateTime.Now;
                config.AppConfig.JsonDataHistory.TotalJobInkUsage = _totalJobInkUsage;
            }
            // If every job was skipped this is an empty array, yet SUCCESS is returned and the
            // send time has still advanced.
            contents = jObjects.ToArray();

            return SUCCESS;
        }




        /// <summary>
        /// <para>Make JOB START and END JSON object by DBDataFormat objects for data(1).</para>
        /// </summary>
        /// <param name="jobObj">DBDataFormatJobInfo object</param>
        /// <param name="inkUsageObj">DBDataFormatJobInfo's InkUsage object</param>
        /// <param name="extraParam">update data parameter</param>
        /// <param name="jobJson">JSON object(out)</param>
        private int MakeSingleJobJson(int index, Dictionary<string, string> extraParam, object[] jobObj, object[] inkUsageObj, DBDataFormatTemperatureHistory tempLatestObj, object[] totalInkUsageObj, 
            out JObject jobJson, out Dictionary<int, uint> inkJobAmount)
        {
            // Returns 1 with jobJson and the job's per-colour amounts filled, or -1 when any step
            // fails. On -1, jobJson is empty or null and the amounts dictionary is empty. The
            // job's ink must be calculated before CalcTotalMeinteInkUsageAmount can fold it into
            // the running sum.
            jobJson = new JObject();
            inkJobAmount = new Dictionary<int, uint>();

            int jobIndex = -1;
            DateTime startDateTime = new DateTime(0);
            DateTime finishDateTime = new DateTime(0);
            string documentName = null;
            string jobStatus = null;
            int printAreaWmm = -1;
            int printAreaLmm = -1;
            int temp = -274;

            //x,y, temp
            int printMode = -1;
            double imgSizeX_inch = -1;
            double imgSizeY_inch = -1;

            //jobTableData
            if (!GetJobTableData((DBDataFormatJobInfo)jobObj[index], tempLatestObj,
                out jobIndex, out startDateTime, out finishDateTime, out documentName, out jobStatus, out printAreaWmm, out printAreaLmm, out temp, out printMode, out imgSizeX_inch, out imgSizeY_inch))
            {
                return -1;
            }
            // A width or height of zero or less skips the job before any ink calculation.
            if (imgSizeX_inch <= 0 || imgSizeY_inch <= 0)
            {
                return -1;
            }

            //print param
            List<JobInkCalcParameter> jobInkCalcParameterList = new List<JobInkCalcParameter>();
            {
                //ink-usage
                Dictionary<int, InkDotData> inkNomalMode;
                // Requires exactly ten ink rows for this job in job_ink_usage; otherwise the
                // result is null and the job is skipped.
                GetInkDot(jobIndex, inkUsageObj, typeof(DBDataFormatJobInkUsage), out inkNomalMode);
                if (inkNomalMode == null)
                {
                    return -1;
                }

                JobInkCalcParameter inkCalcParamObj = new JobInkCalcParameter();
                inkCalcParamObj.DotData = new Dictionary<int, InkDotData>(inkNomalMode);
                // The lookup throws for a mode outside 0 to 10, which MakeJson's catch turns into
                // ERROR_FATAL. A new PrintModeParams is built so that the image size set next goes
                // onto that object, not onto the shared table entry.
                inkCalcParamObj.PrintParams = new PrintModeParams(PRINT_MODE_PARAMS[printMode]); //print area
                inkCalcParamObj.PrintParams.ImageSizeX_inch = imgSizeX_inch;
                inkCalcParamObj.PrintParams.ImageSizeY_inch = imgSizeY_inch;
                // A single job contributes one entry; MakeMultiJobJson adds one per group member.
                jobInkCalcParameterList.Add(inkCalcParamObj);

            }



            //calc ink usage amount
            Dictionary<int, uint> jobInkUsageAmount;
            // With one entry in the list, the result is this job's own ink amount per colour.
            jobInkUsageAmount = CalcJobInkUsageAmount(jobInkCalcParameterList);
            if (jobInkUsageAmount == null)
            {
                return -1;
            }

            //Total ink usage from TOTAL_FLUSHING_INK_HISTORY
            Dictionary<int, ulong> totalInkUsage = GetTotalJobInkUsageAmount(totalInkUsageObj);
            if(totalInkUsage == null)
            {
                return -1;
            }

            //total meintenance amount.
            Dictionary<int, ulong> totalMeintenanceInkUsage;
            // This call also adds the job's amounts to _totalJobInkUsage, so the running sum has
            // already grown even if MakeJobInfoJson fails afterwards.
            totalMeintenanceInkUsage = CalcTotalMeinteInkUsageAmount(totalInkUsage, jobInkUsageAmount);
            if (totalMeintenanceInkUsage == null)
            {
                return -1;
            }

            // The single job's own print mode selects the job-name suffix.
            jobJson = MakeJobInfoJson(extraParam, jobIndex, startDateTime, finishDateTime, temp, jobStatus, documentName, printAreaWmm, printAreaLmm,
                jobInkUsageAmount, totalInkUsage, totalMeintenanceInkUsage, printMode);
            if (jobJson == null)
            {
                return -1;
            }

            // Filled only after the JSON is built, so a failed job returns an empty dictionary.
            foreach (var item in jobInkUsageAmount)
            {
                inkJobAmount.Add(item.Key, item.Value);
            }

            return 1;
        }

        /// <summary>
        /// <para>Make JOB START and END JSON object by DBDataFormat objects for data(2).</para>
        /// </summary>
        /// <param name="index">target Index of aray</param>
        /// <param name="jobObj">DBDataFormatJobInfo object</param>
        /// <param name="extractedJobGroup">extracted jobGroup</param>
        /// <param name="inkUsageObj">DBDataFormatJobInfo's InkUsage object</param>
        /// <param name="extraParam">update data parameter</param>
        /// <param name="jobJson">JSON object(out)</param>
        private int MakeMultiJobJson(int index, Dictionary<string, string> extraParam, object[] jobObj, ExtractedJobGroup extractedJobGroup, object[] inkUsageObj, DBDataFormatTemperatureHistory tempLatestObj, object[] totalInkUsageObj, 
            out JObject jobJson, out int nextIndex, out Dictionary<int, uint> inkJobAmount)
        {
            //default
            jobJson = null;
            // Returns 1 when the group converts, 0 when it is still in progress, and -1 when it
            // fails or meets a row outside the group; nextIndex tells MakeJson where to resume.
            // Start fields come from the row whose job index equals JobGroupIndex. Finish time and
            // Result come from the row that ends the walk.
            nextIndex = index;
            inkJobAmount = new Dictionary<int, uint>();

            int jobIndex = -1;
            DateTime jobStartDateTime = new DateTime(0);
            DateTime jobFinishDateTime = new DateTime(0);
            string jobDocumentName = null;
            string jobStatus = null;
            int printAreaWmm = -1;
            int printAreaLmm = -1;
            int temp = -274;

            //print param
            List<JobInkCalcParameter> jobInkCalcParameterList = new List<JobInkCalcParameter>();

            // Walks downward from the row MakeJson is on. It collects one calculation entry per
            // member until it reaches the last member or a member that did not complete.
            for (int i = index; i >= 0; i--)
            {
                nextIndex = i;

                int jobIndexEach = -1;
                DateTime jobStartDateTimeEach = new DateTime(0);
                DateTime jobFinishDateTimeEach = new DateTime(0);
                string jobDocumentNameEach = null;
                string jobStatusEach = null;
                int printAreaWmmEach = -1;
                int printAreaLmmEach = -1;
                int tempEach = -274;
                int printMode = -1;

                //x,y, temp
                double imgSizeX_inch = -1;
                double imgSizeY_inch = -1;

                //jobTableData
                if (!GetJobTableData((DBDataFormatJobInfo)jobObj[i], tempLatestObj,
                    out jobIndexEach, out jobStartDateTimeEach, out jobFinishDateTimeEach, out jobDocumentNameEach, out jobStatusEach, out printAreaWmmEach, out printAreaLmmEach, out tempEach,
                    out printMode, out imgSizeX_inch, out imgSizeY_inch))
                {
                    // A member that cannot be read fails the group; nextIndex stays on this row,
                    // so MakeJson resumes with the row below it.
                    return -1;
                }
                if (imgSizeX_inch <= 0 || imgSizeY_inch <= 0)
                {
                    return -1;
                }

                // The row whose job index equals the group index supplies the start time, document
                // name, media size and temperature for the whole group; other members contribute
                // only ink and can end the group.
                if (jobIndexEach == extractedJobGroup.JobGroupIndex)
                {
                    jobIndex = jobIndexEach;
                    jobStartDateTime = jobStartDateTimeEach;
                    jobDocumentName = jobDocumentNameEach;
                    printAreaWmm = printAreaWmmEach;
                    printAreaLmm = printAreaLmmEach;
                    temp = tempEach;
                }

                // A row outside the group ends the walk with -1, and the rows already collected
                // are discarded. nextIndex is set one above that row, so MakeJson's decrement
                // lands on it and treats it as a new job. The group's own start row must also
                // appear in JobIndexList, or it is rejected here right after its fields were
                // taken.
                if (!extractedJobGroup.JobIndexList.Contains(jobIndexEach))
                {
                    nextIndex = i + 1;
                    return -1;
                }

                //ink-usage
                Dictionary<int, InkDotData> inkNomalMode;
                // A member without its ten ink rows fails the whole group.
                GetInkDot(jobIndexEach, inkUsageObj, typeof(DBDataFormatJobInkUsage), out inkNomalMode);
                if(inkNomalMode == null)
                {
                    return -1;
                }

                JobInkCalcParameter inkCalcParamObj = new JobInkCalcParameter();
                inkCalcParamObj.DotData = new Dictionary<int, InkDotData>(inkNomalMode);
                // Each member is calculated with its own print mode, so members of one group may
                // differ in mode.
                inkCalcParamObj.PrintParams = new PrintModeParams(PRINT_MODE_PARAMS[printMode]); //print area
                inkCalcParamObj.PrintParams.ImageSizeX_inch = imgSizeX_inch;
                inkCalcParamObj.PrintParams.ImageSizeY_inch = imgSizeY_inch;
                jobInkCalcParameterList.Add(inkCalcParamObj);


                // The group ends at its last listed member, or earlier at the first member whose
                // mapped status is not Completed, such as Aborted or Canceled. That row's finish
                // time and status become the group's.
                if ((jobIndexEach == extractedJobGroup.GetLastJobIndex())
                    || jobStatusEach != MULTI_JOB_SUCCESS)
                {
                    jobFinishDateTime = jobFinishDateTimeEach;
                    jobStatus = jobStatusEach;
                    break;
                }
            }


            // Either the start row was never reached, or the rows ran out before an ending row.
            if (jobIndex == -1 || string.IsNullOrEmpty(jobStatus))
            {
                // The start was seen but no end yet, so the group is still printing. Returning 0
                // makes MakeJson stop at once with SUCCESS and no contents.
                if (jobIndex != -1 && string.IsNullOrEmpty(jobStatus))
                {
                    nextIndex = -1;
                    return 0;
                }

                // The walk ended without passing the group's start row, so the group is dropped.
                return -1;
            }

            //calc ink usage amount
            Dictionary<int, uint> jobInkUsageAmount;
            // One calculator call over all members yields a single set of ten amounts for the
            // whole group.
            jobInkUsageAmount = CalcJobInkUsageAmount(jobInkCalcParameterList);
            if (jobInkUsageAmount == null)
            {
                return -1;
            }

            //Total ink usage from TOTAL_FLUSHING_INK_HISTORY
            Dictionary<int, ulong> totalInkUsage = GetTotalJobInkUsageAmount(totalInkUsageObj);
            if (totalInkUsage == null)
            {
                return -1;
            }

            //total meintenance amount.
            Dictionary<int, ulong> totalMeintenanceInkUsage;
            totalMeintenanceInkUsage = CalcTotalMeinteInkUsageAmount(totalInkUsage, jobInkUsageAmount);
            if (totalMeintenanceInkUsage == null)
            {
                return -1;
            }


            // MULTI_PRINT_MODE_INDEX gives the job name the Custom Print Mode suffix.
            jobJson = MakeJobInfoJson(extraParam, jobIndex, jobStartDateTime, jobFinishDateTime, temp, jobStatus, jobDocumentName, printAreaWmm, printAreaLmm,
                jobInkUsageAmount, totalInkUsage, totalMeintenanceInkUsage, MULTI_PRINT_MODE_INDEX);
            if (jobJson == null)
            {
                return -1;
            }

            foreach (var item in jobInkUsageAmount)
            {
                inkJobAmount.Add(item.Key, item.Value);
            }

            return 1;
        }
        /// <summary>
        /// <para>Resorce slit jobinfo.</para>
        /// </summary>
        private bool GetJobTableData(DBDataFormatJobInfo jobObj, DBDataFormatTemperatureHistory tempObj,
            out int jobIndex, out DateTime startDateTime, out DateTime finishDateTime, out string documentName, out string jobStatus,
            out int printAreaWmm, out int printAreaLmm, out int temp, out int printMode, out double imgSizeX_inch, out double imgSizeY_inch)
        {
            // Every out value is first set to a sentinel default and receives its real value only
            // after all columns are read and both dates parsed, so a false return leaves the
            // defaults. Each unreadable column is logged with its name and makes the method return
            // false.
            jobIndex = -1;
            startDateTime = new DateTime(0);
            finishDateTime = new DateTime(0);
            documentName = null;
            jobStatus = null;
            printAreaWmm = -1;
            printAreaLmm = -1;
            temp = -274;
            printMode = -1;
            imgSizeX_inch = -1;
            imgSizeY_inch = -1;

            int jobIndexLocal = -1;
            if (!jobObj.FindValue<int>(DB_JOB_INDEX, ref jobIndexLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_INDEX)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            string startDateTimeLocal = null;
            if (!jobObj.FindValue<string>(DB_JOB_START, ref startDateTimeLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_START)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            string finishDateTimeLocal = null;
            if (!jobObj.FindValue<string>(DB_JOB_FINISH, ref finishDateTimeLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_FINISH)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            string documentNameLocal = null;
            if (!jobObj.FindValue<string>(DB_JOB_DOCUMENT, ref documentNameLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_DOCUMENT)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            string jobStatusLocal = null;
            if (!jobObj.FindValue<string>(DB_JOB_STATUS, ref jobStatusLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_STATUS)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            double printAreaHmmLocal = -1;
            // Height and width are read here for the media size in millimetres; the same columns
            // are read again below as the image size in inches.
            if (!jobObj.FindValue<double>(DB_JOB_PRINT_HEIGHT, ref printAreaHmmLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_PRINT_HEIGHT)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            double printAreaWmmLocal = -1;
            if (!jobObj.FindValue<double>(DB_JOB_PRINT_WIDTH, ref printAreaWmmLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get JobInfo -> ")
                    .Append(DB_JOB_PRINT_WIDTH)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            int printModeLocal = -1;
            // The mode number is not range-checked here; both callers use it as a key into
            // PRINT_MODE_PARAMS.
            if (!jobObj.FindValue<int>(DB_PRINT_MODE, ref printModeLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get Print Mode -> ")
                    .Append(DB_PRINT_MODE)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            double imgWidthLocal = -1;
            if (!jobObj.FindValue<double>(DB_PRINT_WIDHT, ref imgWidthLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get img size X -> ")
                    .Append(DB_PRINT_WIDHT)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            double imgHeightLocal = -1;
            if (!jobObj.FindValue<double>(DB_PRINT_HEIGHT, ref imgHeightLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get img size Y -> ")
                    .Append(DB_PRINT_HEIGHT)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }

            //from TemperatureHistory Table.
            int tempLocal = -274;
            // The head temperature comes from the temperature_history row passed in, not from the
            // job row.
            if (!tempObj.FindValue<int>(DB_JOB_HEAD_TEMP, ref tempLocal))
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to get TemperatureHisory -> ")
                    .Append(DB_JOB_HEAD_TEMP)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }


            DateTime startDateTimeLocalLocal = new DateTime(0);
            DateTime finishDateTimeLocalLocal = new DateTime(0);
            try
            {
                // A date string that cannot be converted throws; the catch logs it and rejects the
                // row.
                startDateTimeLocalLocal = Common.Convert.ConvertISO8601ToDateTime(startDateTimeLocal);
                finishDateTimeLocalLocal = Common.Convert.ConvertISO8601ToDateTime(finishDateTimeLocal);
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("Failed to convert DateTime. ")
                    .Append(e.Message)
                    .ToString(),
                    LogLevel.ERR);
                return false;
            }


            jobIndex = jobIndexLocal;
            startDateTime = startDateTimeLocalLocal;
            finishDateTime = finishDateTimeLocalLocal;
            documentName = documentNameLocal;
            // Lower-casing lets any stored casing of the status match the lower-case keys of
            // JOB_RESULT_DEFINITION.
            jobStatusLocal = jobStatusLocal.ToLower();
            if (JOB_RESULT_DEFINITION.ContainsKey(jobStatusLocal))
            {
                jobStatus = JOB_RESULT_DEFINITION[jobStatusLocal];
            }
            else
            {
                // An unknown status falls back to the empty-string entry, which maps to Aborted.
                jobStatus = JOB_RESULT_DEFINITION[""];
            }
            temp = tempLocal;
            printMode = printModeLocal;
            imgSizeX_inch = imgWidthLocal;
            imgSizeY_inch = imgHeightLocal;

            // Adding 0.5 before truncation rounds to the nearest millimetre. For example, 10
            // inches gives 254.5, which becomes 254, and 3.3 inches gives 84.32, which becomes 84.
            printAreaWmm = (int)((printAreaWmmLocal * 25.4) + 0.5);     //inch to mm
            printAreaLmm = (int)((printAreaHmmLocal * 25.4) + 0.5);     //inch to mm

            return true;
        }

        /// <summary>
        /// <para>Make job json object.</para>
        /// </summary>
        private JObject MakeJobInfoJson(Dictionary<string, string> extraParam, int jobIndex, DateTime startDateTime, DateTime endDateTime, int temperature, string jobStatus, string documentName, int printAreaWmm, int printAreaLmm,
            Dictionary<int, uint> jobInkUsageAmountAll, Dictionary<int, ulong> totalJobInkUsageAmount, Dictionary<int, ulong> totalMeintenanceInkUsageAmount, int printMode)
        {
            // Returns {JobStart, JobEnd}, or null when one of the ink dictionaries lacks a colour
            // from 0 to 9. Steps before the try, such as a missing print-mode name, throw to the
            // caller instead.
            JObject jobInfo = new JObject();
            JObject jobInfoSt = new JObject();
            JObject jobInfoEd = new JObject();

            //{"JobIndex":"1","DateTime":"2016-10-20T01:02:03","HeadTemperature":"21"}
            jobInfoSt.Add(JSON_KEY_JOB_INDEX, new JValue(jobIndex.ToString()));
            jobInfoSt.Add(JSON_KEY_DATETIME, new JValue(Common.Convert.ConvertDatetimeToUTCString(startDateTime)));
            // The caller passes a single temperature, so JobStart and JobEnd always carry the same
            // value.
            jobInfoSt.Add(JSON_KEY_HEAD_TEMP, new JValue(temperature.ToString()));
            jobInfo.Add(JSON_OBJECT_JOB_ST, jobInfoSt);

            //{"JobIndex":"1","DateTime":"2016-10-20T01:02:03","Result":"Completed",
            //    "JobName":"sample_1",
            //    "MediaAmount":{"l":"300","w":"500"},"HeadTemperature":"21",
            //    "InkAmount":[
            //    {"Color":0,"Job":"1500001","JobTotal":"2700001","MainteTotal":370001},
            //    {"Color":1,"Job":"1500002","JobTotal":"2700002","MainteTotal":370002},
            //    {"Color":2,"Job":"1500003","JobTotal":"2700003","MainteTotal":370003},
            //    {"Color":3,"Job":"1500004","JobTotal":"2700004","MainteTotal":370004},
            //    {"Color":4,"Job":"1500005","JobTotal":"2700005","MainteTotal":370005},
            //    {"Color":7,"Job":"1500008","JobTotal":"2700008","MainteTotal":370008},
            //    {"Color":8,"Job":"1500009","JobTotal":"2700009","MainteTotal":370009},
            //    {"Color":9,"Job":"15000010","JobTotal":"27000010","MainteTotal":3700010},
            //    {"Color":10,"Job":"15000011","JobTotal":"27000011","MainteTotal":3700011},
            //    {"Color":11,"Job":"15000012","JobTotal":"27000012","MainteTotal":3700012}
            //        ]}

            jobInfoEd.Add(JSON_KEY_JOB_INDEX, new JValue(jobIndex.ToString()));
            jobInfoEd.Add(JSON_KEY_DATETIME, new JValue(Common.Convert.ConvertDatetimeToUTCString(endDateTime)));
            jobInfoEd.Add(JSON_KEY_RESULT, new JValue(jobStatus));

            string jobName = "";
            // Only the key's presence is checked and its value is ignored. For example, document
            // "poster" in mode 4 gives JobName "poster_High Quality 720x1440".
            if (extraParam.ContainsKey(JOB_NAME_SEND))
            {
                documentName += "_" + PRINT_MODE_NAME[printMode];
                jobName = documentName;
            }
            jobInfoEd.Add(JSON_KEY_JOB_NAME, new JValue(jobName));

            {
                // w takes the rounded width and l the rounded height, both in millimetres.
                JObject mediaAmount = new JObject();
                int mediaW = printAreaWmm;
                int mediaL = printAreaLmm;
                mediaAmount.Add(JSON_KEY_MEDIA_W, new JValue(mediaW));
                mediaAmount.Add(JSON_KEY_MEDIA_L, new JValue(mediaL));
                jobInfoEd.Add(JSON_OBJECT_MEDIA_AMOUNT, mediaAmount);
            }

            jobInfoEd.Add(JSON_KEY_HEAD_TEMP, new JValue(temperature.ToString()));

            try
            {
                JArray jobInkAmountArray = new JArray();
                for (int i = 0; i < INK_COLOR_COUNT; ++i)
                {
                    JObject jobInkAmuntObject = new JObject();
                    // Colour numbers go through InkInfoDefinition.GatewayInKIdToAgentInkId, so the
                    // JSON Color value need not equal the loop index.
                    jobInkAmuntObject.Add(JSON_KEY_COLOR, new JValue(InkInfoDefinition.GatewayInKIdToAgentInkId[i]));
                    jobInkAmuntObject.Add(JSON_KEY_JOB, new JValue(jobInkUsageAmountAll[i]));
                    // JobTotal carries the totals built from total_flushing_consumption, not the
                    // running sum in _totalJobInkUsage, written as a signed 64-bit number.
                    jobInkAmuntObject.Add(JSON_KEY_JOB_TOTAL, new JValue((long)totalJobInkUsageAmount[i]));
                    // MainteTotal is the difference from CalcTotalMeinteInkUsageAmount, already
                    // divided by 100.
                    jobInkAmuntObject.Add(JSON_KEY_MEINTE_TOTAL, new JValue(totalMeintenanceInkUsageAmount[i]));
                    jobInkAmountArray.Add(new JObject(jobInkAmuntObject));
                }
                jobInfoEd.Add(JSON_OBJECT_INK_AMOUNT, jobInkAmountArray);

                // JobEnd is attached only after the ink array is complete, so a failed colour
                // lookup never yields a result with a half-built JobEnd.
                jobInfo.Add(JSON_OBJECT_JOB_ED, jobInfoEd);
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    e.Message,
                    LogLevel.ERR);
                return null;
            }

            return jobInfo;
        }


        /// <summary>
        /// <para>Resorce parameter for calculate ink-usage.</para>
        /// </summary>
        private void GetInkDot(int jobIndex, object[] jobInkObj, Type dbTableType,
            out Dictionary<int, InkDotData> jobInkUsageAmount)
        {
            // Collects the S, M and L dot counts, keyed by INK_ID, from the rows whose JOB_INDEX
            // equals jobIndex. It stops at the tenth match and requires exactly ten. Any failure
            // is logged and leaves the out value null.
            jobInkUsageAmount = null;

            try
            {
                // Only the two known row types are accepted; any other type is handled as an error
                // through the catch.
                if (dbTableType != typeof(DBDataFormatJobInkUsage) && dbTableType != typeof(DBDataFormatTotalFlushingInkConsumption))
                {
                    throw new Exception(new StringBuilder()
                        .Append("Selected DBDataFormat is invaid -> Type:")
                        .Append(dbTableType)
                        .ToString());
                }
                Dictionary<int, InkDotData> inkDotData = new Dictionary<int, InkDotData>();

                int inkIdCount = 0;
                foreach (DBDataFormat obj in jobInkObj)
                {
                    //check JobIndex
                    int jobIndexDb = -1;
                    // Every row is asked for JOB_INDEX before filtering, so a row without it fails
                    // this lookup even when it belongs to another job.
                    if (!obj.FindValue<int>(DB_JOB_INDEX, ref jobIndexDb))
                    {
                        throw new Exception(new StringBuilder()
                            .Append("Failed to get JobIndex -> ")
                            .Append(DB_JOB_INDEX)
                            .Append(":")
                            .Append(jobIndex)
                            .ToString());
                    }

                    if (jobIndex != jobIndexDb)
                    {
                        continue;
                    }

                    int inkId = -1;
                    if (!obj.FindValue<int>(DB_INK_ID, ref inkId))
                    {
                        throw new Exception(new StringBuilder()
                             .Append("Failed to get InkId -> ")
                             .Append(DB_JOB_INDEX)
                             .Append(":")
                             .Append(jobIndex)
                             .ToString());
                    }

                    long inkS = 0;
                    if (!obj.FindValue<long>(DB_INK_DOT_S, ref inkS))
                    {
                        throw new Exception(new StringBuilder()
                                .Append("Failed to get InkUsageAmount_S -> ")
                                .Append(DB_JOB_INDEX)
                                .Append(":")
                                .Append(jobIndex)
                                .ToString());
                    }
                    long inkM = 0;
                    if (!obj.FindValue<long>(DB_INK_DOT_M, ref inkM))
                    {
                        throw new Exception(new StringBuilder()
                                .Append("Failed to get InkUsageAmount_M -> ")
                                .Append(DB_JOB_INDEX)
                                .Append(":")
                                .Append(jobIndex)
                                .ToString());
                    }

                    long inkL = 0;
                    if (!obj.FindValue<long>(DB_INK_DOT_L, ref inkL))
                    {
                        throw new Exception(new StringBuilder()
                                .Append("Failed to get InkUsageAmount_L -> ")
                                .Append(DB_JOB_INDEX)
                                .Append(":")
                                .Append(jobIndex)
                                .ToString());
                    }

                    InkDotData dotData = new InkDotData((ulong)inkS, (ulong)inkM, (ulong)inkL);
                    // Dictionary.Add throws on a repeated INK_ID within the same job, which fails
                    // the whole lookup.
                    inkDotData.Add(inkId, dotData);

                    inkIdCount++;

                    // Matching rows after the tenth are never read.
                    if (INK_COLOR_COUNT <= inkIdCount)
                    {
                        break;
                    }
                }

                // Fewer than ten matching rows means the job's ink data is incomplete and the
                // result stays null.
                if (inkIdCount != INK_COLOR_COUNT)
                {
                    throw new Exception(new StringBuilder()
                        .Append("Failed to get 10 ink Data -> Count/")
                        .Append(inkIdCount)
                        .ToString());
                }

                // Assigned only after the count check, so the caller sees either ten entries or
                // null.
                jobInkUsageAmount = inkDotData;

            }
            catch (Exception e)
            {
                LogManager.OutputLogE(
                    new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    e.Message,
                    LogLevel.ERR);

                jobInkUsageAmount = null;
                return;
            }
        }

        /// <summary>
        /// Runs the calculator once over all parameter entries and returns its ten per-colour
        /// results keyed 0 to 9. It returns null on a nonzero return code or any exception. A first
        /// pass logs every entry's print parameters and dot counts at DEBG2; a failure there is
        /// only a warning and does not stop the calculation.
        /// </summary>
        private Dictionary<int, uint> CalcJobInkUsageAmount(List<JobInkCalcParameter> jobInkCalcParameterList)
        {
            /* parameter log */
            try
            {
                for (var i = 0; i < jobInkCalcParameterList.Count; i++)
                {
                    string inkParam = "";
                    // Looks dot data up by keys 0 to 9, so dot data keyed by other ink ids throws
                    // here and ends the logging pass with a warning.
                    for (var color = 0; color < INK_COLOR_COUNT; color++)
                    {
                        inkParam += new StringBuilder().Append("(").Append(color).Append(") ")
                            .Append(jobInkCalcParameterList[i].DotData[color].SDot).Append("/")
                            .Append(jobInkCalcParameterList[i].DotData[color].MDot).Append("/")
                            .Append(jobInkCalcParameterList[i].DotData[color].LDot).Append(", ")
                            .ToString();
                    }

                    LogManager.OutputLogI(new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    new StringBuilder()
                    .Append("[Print Parameterst]")
                    .Append("PrintMode:").Append(jobInkCalcParameterList[i].PrintParams.PrintMode).Append(", ")
                    .Append("ResolutionX:").Append(jobInkCalcParameterList[i].PrintParams.ResolutionX).Append(", ")
                    .Append("ResolutionY:").Append(jobInkCalcParameterList[i].PrintParams.ResolutionY).Append(", ")
                    .Append("ImageSizeX_inch:").Append(jobInkCalcParameterList[i].PrintParams.ImageSizeX_inch).Append(", ")
                    .Append("ImageSizeY_inch:").Append(jobInkCalcParameterList[i].PrintParams.ImageSizeY_inch).Append(", ")
                    .Append(inkParam)
                    .ToString(),
                    LogLevel.DEBG2);
                }
            }
            catch (Exception e)
            {
                LogManager.OutputLogW(new StringBuilder()
                    .Append(GetType().FullName)
                    .Append(".")
                    .Append(MethodBase.GetCurrentMethod().Name)
                    .ToString(),
                    e.Message,
                    LogLevel.DEBG2);
            }

            try
            {
                uint[] jobInkUsageAmount = new uint[INK_COLOR_COUNT];
                // The calculator fills the preallocated array of ten and returns 0 on success.
                int ret = _inkAmoutCalcWrapper.CalcJobInk(jobInkCalcParameterList, jobInkUsageAmount);

                if (ret != 0)
                {
                    // On failure the message combines the error code, the calculator's own message
                    // and every entry's dot counts. It is thrown so that the shared catch logs it
                    // and returns null.
                    string param = new StringBuilder()
                        .Append("Failed to calculate ink amount -> ")
                        .Append("ErrorCode:").Append(ret).Append(". ")
                        .Append("Message: ").Append(_inkAmoutCalcWrapper.GetErrMessage()).ToString();

                    foreach(var item in jobInkCalcParameterList)
                    {
                        param += new StringBuilder()
                            .Append(", (d)")
                            .ToString();

                        foreach (var inkDots in item.DotData)
                        {
                            param = new StringBuilder()
                                .Append(param)
                                .Append(inkDots.Key)
                                .Append("(")
                                .Append(inkDots.Value.SDot)
                                .Append("/").Append(inkDots.Value.MDot)
                                .Append("/").Append(inkDots.Value.LDot)
                                .Append("), ")
                                .ToString();
                        }
                    }

                    throw new Exception(param);
                }

                var totalInkUsage = new Dictionary<int, uint>();
                for (int i = 0; i < INK_COLOR_COUNT; ++i)
                {
                    totalInkUsage.Add(i, jobInkUsageAmount[i]);
                }


                return totalInkUsage;
            }
            catch (Exception e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERR);
                return null;
            }
        }

        /// <summary>
        /// Returns the per-colour maintenance amounts for one job and adds the job's amounts into
        /// _totalJobInkUsage. For a colour whose running sum was already above zero, the result is
        /// the flushing total minus the new running sum, integer-divided by 100. For example, total
        /// 500000 and running sum 200000 with a job of 30000 give a running sum of 230000, then
        /// (500000 − 230000) / 100 = 2700.
        /// </summary>
        private Dictionary<int, ulong> CalcTotalMeinteInkUsageAmount(Dictionary<int, ulong> totalInkUsage, Dictionary<int, uint> jobInkUsageAmount)
        {
            // Zero is what a colour keeps when no difference is computed for it.
            Dictionary<int, ulong> mainteTotalAmount = new Dictionary<int, ulong>() {
                { 0, 0},
                { 1, 0},
                { 2, 0},
                { 3, 0},
                { 4, 0},
                { 5, 0},
                { 6, 0},
                { 7, 0},
                { 8, 0},
                { 9, 0}
            };

            try
            {
                //--jobAccumlateInk data--

                //初期化
                if (_totalJobInkUsage == null)
                {
                    _totalJobInkUsage = new Dictionary<int, ulong>() {
                        { 0, 0},
                        { 1, 0},
                        { 2, 0},
                        { 3, 0},
                        { 4, 0},
                        { 5, 0},
                        { 6, 0},
                        { 7, 0},
                        { 8, 0},
                        { 9, 0}
                    };
                }
                else if (_totalJobInkUsage.Count != INK_COLOR_COUNT)
                {
                    // A running sum with a different number of colours is reset to zeros rather
                    // than merged.
                    _totalJobInkUsage.Clear();
                    for (int i = 0; i < INK_COLOR_COUNT; ++i)
                    {
                        _totalJobInkUsage.Add(i, 0);
                    }
                }
                //テストの単位がKなので1/100に
                for (int i = 0; i < totalInkUsage.Count; ++i)
                {
                    // The loop runs over the count of totalInkUsage and looks colours up by index
                    // from 0, so a missing key throws and returns null after earlier colours were
                    // already added. A colour whose running sum is still zero only receives this
                    // job's amount, and its maintenance value stays 0.
                    if(_totalJobInkUsage[i] == 0)    //最初は、合算しない。
                    {
                        _totalJobInkUsage[i] += jobInkUsageAmount[i];
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "i:" +
                            i.ToString() + ", T:" + _totalJobInkUsage[i].ToString() + ", JT:" + jobInkUsageAmount[i], LogLevel.DEBG2); //10000000 = 10K
                        continue;
                    }

                    _totalJobInkUsage[i] += jobInkUsageAmount[i];
                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "i:" +
                            i.ToString() + ", T:" + _totalJobInkUsage[i].ToString() + ", JT:" + jobInkUsageAmount[i], LogLevel.DEBG2); //10000000 = 10K

                    // The comparison keeps the unsigned subtraction from wrapping when the running
                    // sum reaches or exceeds the flushing total; such a colour reports 0.
                    mainteTotalAmount[i] = totalInkUsage[i] > _totalJobInkUsage[i]
                        ? (totalInkUsage[i] - _totalJobInkUsage[i]) / 100
                        : 0;
                    LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "i:" +
                            i.ToString() + ", T:" + totalInkUsage[i].ToString() + ", JT:" + _totalJobInkUsage[i].ToString(), LogLevel.DEBG2); //10000000 = 10K
                }

                return mainteTotalAmount;

            }
            catch (Exception e)
            {
                LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERR);
                return null;
            }
        }

    }
}
