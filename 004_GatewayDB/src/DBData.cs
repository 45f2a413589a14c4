/*
 * Defines the base for typed row formats of the gateway tables, plus static helpers that validate
 * row values and turn them into SQL text. A subclass passes its table name to the base constructor
 * and registers its columns through SetColumnDefine as DBData items. Each column comes from a
 * (name, type, nullable) tuple. ConvertDbDataSet picks such a subclass for a table and fills it
 * from a dictionary through SetData. CheckNullAcceptable, CheckDateTimeDefinition and
 * MakeInsertQuery work on plain string arrays whose slots line up by index with a TableColumnDef.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gateway.Log;

namespace Gateway.DB
{
    /// <summary>
    /// Values holds the column items in definition order; it stays null until SetColumnDefine runs,
    /// and the instance methods below need it set.
    /// </summary>
    public abstract class DBDataFormat
    {
        public string Table;
        public DBData[] Values;

        public DBDataFormat(string tableName)
        {
            Table = tableName;
            Values = null;
        }

        /// <summary>
        /// Finds a column by name regardless of case, since both sides are upper-cased. On the
        /// first match it stores the converted value and returns true; with no match, value is
        /// reset to default(T) and false is returned.
        /// </summary>
        public bool FindValue<T>(string key, ref T value)
        {
            value = default(T);
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i].Name.ToUpper() == key.ToUpper())
                {
                    value = Values[i].GetValue<T>();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the given array itself as the column list, and an empty array throws because every
        /// format needs at least one column.
        /// </summary>
        protected void SetColumnDefine(DBData[] Values)
        {
            if (Values.Length < 1)
            {
                throw new Exception("Format definition is unmatch.");
            }

            this.Values = Values;
        }

        /// <summary>
        /// Fills each column from the dictionary through DBData.SetMatchedItem in column order. It
        /// throws InvalidOperationException naming the first column that does not report SUCCESS,
        /// and the columns before it stay filled.
        /// </summary>
        protected void SetData(Dictionary<string, string> data)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i].SetMatchedItem(data) != DBData.SUCCESS)
                {
                    throw new InvalidOperationException(Values[i].Name + " is required.");
                }
            }
        }

        /// <summary>
        /// Returns one line per column: the name, a tab, a colon and the value text.
        /// </summary>
        public string[] GetAllItem()
        {
            List<string> itemList = new List<string>();
            for (int i = 0; i < Values.Length; i++)
            {
                itemList.Add(Values[i].Name + "\t: " + Values[i].ToString());
            }
            return itemList.ToArray();
        }

        /// <summary>
        /// Joins the value texts with a comma after each one, so two columns give "a,b,"; with no
        /// columns the result stays null.
        /// </summary>
        public string GetAllItemString()
        {
            string itemString = null;
            for (int i = 0; i < Values.Length; i++)
            {
                itemString = itemString + Values[i].ToString() + ",";
            }
            return itemString;
        }

        /// <summary>
        /// Same layout as GetAllItemString but with column names, so the two strings line up column
        /// for column.
        /// </summary>
        public string GetHeaderString()
        {
            string itemString = null;
            for (int i = 0; i < Values.Length; i++)
            {
                itemString = itemString + Values[i].Name + ",";
            }
            return itemString;
        }

        /// <summary>
        /// テーブル名と辞書構造から現状規定している構造（DBDataFormat型）に沿ったオブジェクトを返却する
        /// エラーの場合にはnullを返却するので呼び出す場合には要確認
        /// </summary>
        /// <param name="gatewayTable">テーブル名も含む情報</param>
        /// <param name="data">変換対象のデータ</param>
        /// <returns>規定された構造でデータをセットしたDBDataFormat型を継承したオブジェクト</returns>
        public static DBDataFormat ConvertDbDataSet(GatewayTable gatewayTable, Dictionary<string, string> data)
        {
            DBDataFormat retVal = DBDataFormatSelector.GetDbDataFormatObject(gatewayTable);
            if (retVal == null)
            {
                return null;
            }
            // Exceptions from SetData are not caught here, so a missing required value throws to
            // the caller instead of returning null.
            retVal.SetData(data);
            return retVal;
        }

        /// <summary>
        /// 引数に与えられたテーブルの列定義に対しての必須項目の妥当性を確認する
        /// </summary>
        /// <param name="TableColumnDef">列定義構造</param>
        /// <param name="cmpValue">比較対象</param>
        /// <returns>正常：true, 異常：false</returns>
        protected static bool CheckNullAcceptable((string, Type, bool)[] TableColumnDef, string[] cmpValue)
        {
            //最初の項目はテーブルの独自ID項目なのでNULLチェックから除外
            //もし除外しなかった場合は複数テーブルに同時に挿入、更新する場合にNULLチェックに引っかかる
            for (int i = 1; i < cmpValue.Length; i++)
            {
                // Columns are matched to values by index, so TableColumnDef needs at least as many
                // entries as cmpValue. A null, empty or whitespace value fails only where the
                // third tuple item is false; for DB_SYSTEM_INFO that leaves UPDATED as the only
                // column checked.
                if (TableColumnDef[i].Item3 == false)
                {
                    if (string.IsNullOrWhiteSpace(cmpValue[i]))
                    {
                        LogManager.OutputLogE("DBDataFormat." + MethodInfo.GetCurrentMethod().Name, "Value[" + TableColumnDef[i].Item1 + "] is nothing or null.", LogLevel.ERROR);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gateway内で決められたフォーマットに沿っているかチェックする
        /// </summary>
        /// <param name="dateTimeArray"></param>
        /// <returns>決められたフォーマットに沿っている：true,沿っていない：false</returns>
        protected static bool CheckDateTimeDefinition(string[] dateTimeArray, bool ignoreEmplyOrSpace = true)
        {
            // Every non-blank string must match one of Connector.ISO8601DateTimeFormats, and the
            // first ParseExact failure is caught and reported as false. With ignoreEmplyOrSpace
            // false, a null entry also makes ParseExact throw, so the result is false.
            try
            {
                foreach (var val in dateTimeArray)
                {
                    if (ignoreEmplyOrSpace && string.IsNullOrWhiteSpace(val))
                    {
                        continue;
                    }
                    DateTime time = DateTime.ParseExact(val, Connector.ISO8601DateTimeFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 与えられたテーブル列定義に沿ったINSERT文を作成する
        /// </summary>
        /// <param name="TableColumnDef">列定義構造</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="values">挿入値列</param>
        /// <param name="ignore">挿入対象では無い名称</param>
        /// <param name="insertOnly">INSERTのみ（デフォルトはUPDATE OR INSERT）</param>
        /// <returns></returns>
        protected static string MakeInsertQuery((string, Type, bool)[] TableColumnDef, string tableName, string[] values, string ignore = null, bool insertOnly = false)
        {
            // Returns null when the value count differs from the column count. The column named by
            // ignore, and any column whose value is null, are left out of both lists. An empty
            // string is still written as ''.
            if (values.Length != TableColumnDef.Length)
            {
                return null;
            }
            string names = "";
            string data = "";
            string sendData;

            for (int i = 0; i < TableColumnDef.Length; i++)
            {
                if (ignore != null && TableColumnDef[i].Item1 == ignore)
                {
                    continue;
                }
                if (values[i] != null)
                {
                    names += TableColumnDef[i].Item1 + ",";
                    data += "'" + values[i].Replace("'", "''") + "',";
                }
            }
            // At least one value must survive the filtering; with none, both strings are empty and
            // Substring gets a length of -1 and throws.
            names = names.Substring(0, names.Length - 1);
            data = data.Substring(0, data.Length - 1);
            sendData = "";
            if (insertOnly)
            {
                sendData = "INSERT";
            }
            else
            {
                sendData = "UPDATE OR INSERT";
            }
            // Example: columns A, B, C with values x, null and it's give UPDATE OR INSERT INTO
            // T(A,C) VALUES('x','it''s'); with insertOnly the statement starts with INSERT
            // instead.
            sendData += " INTO " + tableName + "(" + names + ") VALUES(" + data + ");";

            return sendData;
        }
    }

    public class DBDataFormatDbSystemInfo : DBDataFormat
    {
        public DBDataFormatDbSystemInfo() : base(NAME_TABLE)
        {
            // Each column definition becomes a DBData item with a null value, in the same order as
            // TableColumnDef.
            SetColumnDefine(TableColumnDef.Select(column => new DBData(column.Item1, null, column.Item2, column.Item3)).ToArray());
        }

        public static readonly string NAME_TABLE = "DB_SYSTEM_INFO";

        // order must be declaration order.
        public static readonly (string, Type, bool)[] TableColumnDef =
        {
            ( "SYSTEM_KEY", typeof(string), false ),
            ( "SYSTEM_VALUE", typeof(string), true ),
            ( "UPDATED", typeof(string), false ),
        };
    }
}
