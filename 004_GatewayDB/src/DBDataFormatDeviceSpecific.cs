/*
 * Describes the device-specific table as an ordered list of column name, value type and nullable
 * flag; all four columns here are required strings. The constructor turns each tuple into an empty
 * DBData and registers the array with the base format. The static helpers pass this same
 * definition and table name to the shared DBDataFormat routines, so editing TableColumnDef changes
 * the column set, the null check and the INSERT order together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatDeviceSpecific : DBDataFormat
    {
        public static readonly string NAME_TABLE = "DEVICE_SPECIFIC_DATA";
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),            
            ("MANUFACTURER", typeof(string), false),            
            ("MODEL_NAME", typeof(string), false),            
            ("UPDATED", typeof(string), false),
        };

        public DBDataFormatDeviceSpecific() : base(NAME_TABLE)
        {
            var columnDefine = new List<DBData>();

            for (var i = 0; i < TableColumnDef.Length; i++)
            {
                // Each column starts with a null value, which SetMatchedItem fills later from a
                // row.
                columnDefine.Add(new DBData(TableColumnDef[i].Item1, null, TableColumnDef[i].Item2, TableColumnDef[i].Item3));
            }

            SetColumnDefine(columnDefine.ToArray());
        }

        /// <summary>
        /// Null値を登録可能かをチェック
        /// </summary>
        /// <param name="cmpValue">比較対象</param>
        /// <returns>true: Null登録可, false:それ以外</returns>
        public static bool CheckNullAcceptable(string[] cmpValue)
        {
            return DBDataFormat.CheckNullAcceptable(TableColumnDef, cmpValue);
        }

        /// <summary>
        /// 指定した値からINSERT文を作成する
        /// </summary>
        /// <param name="values">INSERT文を作成する値列(TableColumnDef順)</param>
        /// <returns>INSERT文</returns>
        public static string MakeInsertQuery(string[] values)
        {
            return DBDataFormat.MakeInsertQuery(TableColumnDef, NAME_TABLE, values, null, false);
        }
    }
}
