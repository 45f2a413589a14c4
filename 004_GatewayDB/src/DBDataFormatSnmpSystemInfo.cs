/*
 * Names the SNMP_SYSTEM_INFO table and lists three columns, with only SYSTEM_VALUE flagged true.
 * The constructor just passes the table name to DBDataFormat and registers no column layout.
 */
using System;

namespace Gateway.DB
{
    public class DBDataFormatSnmpSystemInfo : DBDataFormat
    {
        public static readonly string NAME_TABLE = "SNMP_SYSTEM_INFO";
        public static readonly (string, Type, bool)[] TableColumnDef =
         {
            ("SYSTEM_KEY", typeof(string), false),
            ("SYSTEM_VALUE", typeof(string), true),
            ("UPDATED", typeof(string), false),

        };

        public DBDataFormatSnmpSystemInfo() : base(NAME_TABLE)
        {
        }
    }
}
