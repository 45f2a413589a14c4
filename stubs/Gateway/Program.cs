// Stand-in for the gateway program, which is not in this repository. It feeds printer JSON
// messages from files through JsonAnalyzer.Parse and Connector.Init/SetValidPartsList/InsertOrUpdate
// into the default gateway database, prints each result code and keeps running until Enter.
using System;
using System.Collections.Generic;
using System.IO;
using Gateway.DB;
using Gateway.Json;

namespace GatewayStandIn
{
    static class Program
    {
        // Spare parts the printer reports, by RelatecomponentName, and their gateway supply IDs.
        static readonly Dictionary<string, string> ValidParts = new Dictionary<string, string>()
        {
            { "Feed Roller", "B1" }, { "Head 1", "00" }, { "Wiping Roller", "M03" }, { "Wiper Blade", "U01" },
        };

        static void Main(string[] args)
        {
            var connector = new Connector();
            int ret = connector.Init("admin");
            Console.WriteLine("Init: " + ret);
            connector.SetValidPartsList(ValidParts);
            foreach (string file in args)
            {
                var analyzer = new JsonAnalyzer();
                ret = analyzer.Parse(File.ReadAllText(file), false);
                if (ret == JsonAnalyzer.SUCCESS)
                {
                    ret = connector.InsertOrUpdate(analyzer.GetJsonStructData(), DateTime.Now);
                }
                Console.WriteLine(Path.GetFileName(file) + ": " + ret);
            }
            Console.WriteLine("Gateway running. WAIT ENTER> ");
            Console.ReadLine();
        }
    }
}
