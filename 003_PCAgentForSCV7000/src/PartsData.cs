/*
 * Carries one exchange record of a spare part as read from the database. It holds the raw and
 * parsed change time, the dedicated ID, the parts name, the exchange limit and its unit, a reason,
 * and a counter value with its unit.
 */
using System;

namespace PCAgentForSCV7000
{
    class PartsData
    {
        // 交換時間
        public string ChangeDateTime;
        // 交換時間
        public DateTime ChangeDateTimeObj;
        // ヘッドID
        public string DedicatedId;
        // パーツ名
        public string PartsName;
        // 交換のリミット
        public int ExchangeLimit;
        // 交換の単位
        public string ExchangeLimitUnit;
        // 故障理由
        public string Reason;
        // カウンタ値
        public double? CounterValue;
        // カウンタ値の単位
        public string CounterUnit;

        /// <summary>
        /// Defaults use -1 for no counter value and "month" as the limit unit, the same starting
        /// unit ConvertDBInfoToDictionary uses.
        /// </summary>
        public PartsData()
        {
            ChangeDateTime = "";
            ChangeDateTimeObj = new DateTime(0);
            DedicatedId = "";
            PartsName = "";
            ExchangeLimit = 0;
            ExchangeLimitUnit = "month";
            Reason = "";
            CounterValue = -1;
            CounterUnit = "";
        }

        /// <summary>
        /// counterValue is a non-null double, so CounterValue is never null after either
        /// constructor.
        /// </summary>
        public PartsData(string change, DateTime dateTime, string dedicatedId, string name, int limit, string limitUnit, string reason, double counterValue, string counterUnit)
        {
            ChangeDateTime = change;
            ChangeDateTimeObj = dateTime;
            DedicatedId = dedicatedId;
            PartsName = name;
            ExchangeLimit = limit;
            ExchangeLimitUnit = limitUnit;
            Reason = reason;
            CounterValue = counterValue;
            CounterUnit = counterUnit;
        }
    }
}
