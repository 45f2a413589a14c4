/*
 * Holds a position number and the ID of a counterpart part. The parameterless constructor marks
 * both as unset, with -1 and an empty string.
 */
using Configuration;
using Gateway.Log;
using Newtonsoft.Json.Linq;
using static PCAgentForSCV7000.JsonParserPartsDay;

namespace PCAgentForSCV7000
{
    class HeadPartsData
    {
        //コンストラクタ
        public HeadPartsData()
        {
            Position = -1;
            AnotherCounterPartsId = "";
        }
        public HeadPartsData(int position, string anotherId)
        {
            Position = position;
            AnotherCounterPartsId = anotherId;
        }

        public int Position;
        public string AnotherCounterPartsId;
    }
}
