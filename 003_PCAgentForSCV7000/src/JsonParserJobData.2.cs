using Gateway.Log;
using Gateway.DB;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Reflection;

namespace PCAgentForSCV7000
{
    partial class JsonParserJobData
    {
        /// <summary>
        /// <para>Judge whether the job of jobObj[index] is printed alone or as a member of a job group.</para>
        /// <para>For a group member, extractedJobGroup gets the group index and its job indexes in job order.</para>
        /// </summary>
        /// <param name="index">target Index of jobObj</param>
        /// <param name="jobObj">DBDataFormatJobInfo objects</param>
        /// <param name="jobGroupObj">DBDataFormatJobGroup objects</param>
        /// <param name="extractedJobGroup">extracted jobGroup(out)</param>
        /// <returns>true: single job, false: member of a job group</returns>
        private bool JobIsSingle(int index, object[] jobObj, object[] jobGroupObj, out ExtractedJobGroup extractedJobGroup)
        {
            extractedJobGroup = new ExtractedJobGroup();

            int jobIndex = -1;
            if (!((DBDataFormat)jobObj[index]).FindValue<int>(DB_JOB_INDEX, ref jobIndex))
            {
                return true;
            }

            // group index of each job listed in JOB_GROUP
            var groupOfJob = new Dictionary<int, int>();
            foreach (DBDataFormat row in jobGroupObj)
            {
                int groupIndex = -1;
                int memberIndex = -1;
                if (row.FindValue<int>(DB_JOB_GROUP_INDEX, ref groupIndex) && row.FindValue<int>(DB_JOB_INDEX, ref memberIndex))
                {
                    groupOfJob[memberIndex] = groupIndex;
                }
            }

            if (!groupOfJob.ContainsKey(jobIndex))
            {
                return true;
            }

            int jobGroupIndex = groupOfJob[jobIndex];
            extractedJobGroup.JobGroupIndex = jobGroupIndex;
            extractedJobGroup.JobIndexList = groupOfJob.Where(item => item.Value == jobGroupIndex)
                                                       .Select(item => item.Key)
                                                       .OrderBy(item => item)
                                                       .ToList();
            return false;
        }

        /// <summary>
        /// <para>Total ink usage amount of each ink ID (0 to INK_COLOR_COUNT-1) from TOTAL_FLUSHING_INK_HISTORY.</para>
        /// </summary>
        /// <param name="totalInkUsageObj">DBDataFormatTotalFlushingInkConsumption objects</param>
        /// <returns>ink usage amount by ink ID. null: failed to get</returns>
        private Dictionary<int, ulong> GetTotalJobInkUsageAmount(object[] totalInkUsageObj)
        {
            var totalInkUsage = new Dictionary<int, ulong>();
            for (int i = 0; i < INK_COLOR_COUNT; ++i)
            {
                totalInkUsage.Add(i, 0);
            }

            try
            {
                foreach (DBDataFormat obj in totalInkUsageObj)
                {
                    int inkId = -1;
                    double inkUsage = 0;
                    if (!obj.FindValue<int>(DB_INK_ID, ref inkId) || !obj.FindValue<double>(DB_INK_USAGE, ref inkUsage))
                    {
                        throw new Exception(new StringBuilder()
                            .Append("Failed to get total ink usage -> ")
                            .Append(DB_INK_ID)
                            .Append(":")
                            .Append(inkId)
                            .ToString());
                    }

                    if (totalInkUsage.ContainsKey(inkId))
                    {
                        totalInkUsage[inkId] = (ulong)inkUsage;
                    }
                }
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

            return totalInkUsage;
        }
    }
}
