/*
 * Builds a StatusInfo JSON object announcing that the agent has started, with an AgentON timestamp
 * and, unless the offline key is passed, an OnLine timestamp; no database data is read.
 */
using Gateway.Log;
using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Gateway.DB;
using System.Collections.Generic;

namespace PCAgentForSCV7000
{
    internal class JsonParserStartUpData : JsonDataParser
    {
        /********************************************************************/
        private static readonly string JSON_OBJECT_STATUS = "StatusInfo";
        private static readonly string JSON_OBJECT_AGENT_ON = "AgentON";
        private static readonly string JSON_KEY_DATETIME = "DateTime";
        private static readonly string JSON_OBJECT_ONLINE = "OnLine";
        /********************************************************************/
        public JsonParserStartUpData(DataType type) : base(type)
        {
            /* DB無し */
        }

        public override int MakeJson(Dictionary<GatewayTable, object[]> data, Dictionary<string, string> extraParam, out JObject[] contents)
        {
            // Allocated before the try, so on failure contents holds one null element while
            // ERROR_FATAL is returned.
            contents = new JObject[1];

            try
            {
                /* エージェントがオンライン状態であることの情報 */
                JObject dateTimeObj = new JObject();
                // Current UTC time in yyyyMMddTHHmmssZ form, with a literal T and Z.
                dateTimeObj.Add(JSON_KEY_DATETIME, new JValue(DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'")));

                /* ステータスの情報 */
                JObject info = new JObject();
                info.Add(JSON_OBJECT_AGENT_ON, dateTimeObj);

                // Only the presence of the key matters, not its value. A null extraParam throws
                // here, and the method returns ERROR_FATAL.
                if (!extraParam.ContainsKey(JsonParserStatusData.EXTRA_KEY_BE_OFFLINE))
                {
                    info.Add(JSON_OBJECT_ONLINE, dateTimeObj);
                }
                contents[0] = new JObject();
                contents[0].Add(JSON_OBJECT_STATUS, info);
            }
            catch (Exception e)
            {
                LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.ERROR);
                return JsonDataParser.ERROR_FATAL;
            }
            return JsonDataParser.SUCCESS;
        }
        
    }
}
