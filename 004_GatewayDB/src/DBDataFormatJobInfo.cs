/*
 * Defines the job information table and its checks on top of DBDataFormat. TableColumnDef lists
 * nineteen columns in order, each with the type its row text must convert to and a nullable flag
 * that is false for every column. The constructor builds an empty DBData per entry and hands the
 * array to the base class. Static helpers check a job's start and finish time strings, bound the
 * print mode, and build an INSERT statement through the shared base routines using this same
 * definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gateway.DB
{
    public class DBDataFormatJobInfo : DBDataFormat
    {
        public static readonly string NAME_TABLE = "JOB_INFO";
        /// <summary>
        /// The numeric entries matter when rows are read: DBData.SetMatchedItem tests the row text
        /// against these types, so a PRINT_WIDTH text that is not a double leaves that value null.
        /// </summary>
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ("SERIAL_NUMBER", typeof(string), false),
            ("JOB_INDEX", typeof(string), false),
            ("START_DATE_TIME", typeof(string), false),
            ("FINISH_DATE_TIME", typeof(string), false),
            ("DOCUMENT_NAME", typeof(string), false),
            ("JOB_STATUS", typeof(string), false),
            ("PRINT_WIDTH", typeof(double), false),
            ("PRINT_HEIGHT", typeof(double), false),
            ("HORIZONTAL_RESOLUTION", typeof(int), false),
            ("VERTICAL_RESOLUTION", typeof(int), false),
            ("PRINT_AREA", typeof(double), false),
            ("PRINT_COPY_COUNT", typeof(int), false),
            ("PRINT_SPEED", typeof(double), false),
            ("PRINT_TIME", typeof(double), false),
            ("ECLOSION_TYPE", typeof(int), false),
            ("ECLOSION_MODE", typeof(int), false),
            ("ECLOSION_DOT_MODE", typeof(int), false),
            ("PRINT_MODE", typeof(int), false),
            ("UPDATED", typeof(string), false),
        };

        public DBDataFormatJobInfo() : base(NAME_TABLE)
        {
            var columnDefine = new List<DBData>();
            for (var i = 0; i < TableColumnDef.Length; i++)
            {
                // The tuple items are name, type and nullable flag in that order, and every value
                // starts as null.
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
        /// 値が妥当かをチェック
        /// </summary>
        /// <param name="startDatetime">比較対象</param>
        /// <param name="endDatetime">比較対象</param>
        /// <returns>true: 指定書式に合致, false:それ以外</returns>
        public static bool CheckValueDefinition(string startDatetime, string endDatetime)
        {
            
            // Both times go to the base check in a single call, start first.
            return DBDataFormat.CheckDateTimeDefinition(new string[] { startDatetime, endDatetime }, false);
        }

        /// <summary>
        /// 印刷モードの値をチェック
        /// </summary>
        /// <param name="printMode">印刷モード(0～10)</param>
        /// <returns>true:チェックOK, false:それ以外</returns>
        public static bool CheckPrintMode(int printMode)
        {
            // The range is inclusive at both ends: 0 and 10 pass, while -1 and 11 fail.
            if ((0 <= printMode) && (printMode <= 10))
            {
                return true;
            }

            return false;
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
