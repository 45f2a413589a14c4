/*
 * Holds one column of a database row: its name, expected type, whether it may be missing, and its
 * value. SetMatchedItem fills the value from a row dictionary keyed by column name, after checking
 * that the text converts to ValueType. GetValue reads the value back as a string, number or
 * DateTime by parsing its text form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;


namespace Gateway.DB
{
    /// <summary>
    /// 環境情報データクラス
    /// </summary>
    public class DBData
    {
        /// <summary>
        /// Return codes of SetMatchedItem: -3 means a column that is not nullable was absent from
        /// the row.
        /// </summary>
        public static readonly int SUCCESS    = 0;
        public static readonly int ERROR_NULL_DATA    = -3;

        /// <summary>
        /// 項目名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 値
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// 型
        /// </summary>
        public Type ValueType { get; private set; }

        /// <summary>
        /// Nullが許可されているかを取得
        /// </summary>
        public bool NullAcceptable { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">項目名</param>
        /// <param name="value">値</param>
        /// <param name="type">型</param>
        public DBData(string name, object value, Type type, bool nullAccept = false)
        {
            this.Name = name;
            this.Value = value;
            this.ValueType = type;
            this.NullAcceptable = nullAccept;
        }

        /// <summary>
        /// クラスの実態の型を返す
        /// </summary>
        /// <returns>クラスの実態の型</returns>
        public new Type GetType()
        {
            // Declared with new rather than override, so only calls made through a DBData-typed
            // reference return ValueType; calls through an object reference return the runtime
            // type.
            return ValueType;
        }

        /// <summary>
        /// 値を文字列化して返す
        /// </summary>
        /// <returns>値</returns>
        public new string ToString()
        {
            // This also hides rather than overrides, so string interpolation or calls through an
            // object reference use the default object.ToString.
            return Value != null ? Value.ToString() : "";
        }


        /// <summary>
        /// 値をジェネリック型で返す
        /// </summary>
        /// <typeparam name="T">戻り型</typeparam>
        /// <returns>値</returns>
        public T GetValue<T>()
        {
            // The numeric branches parse Value's text with the current culture: "42" gives 42 for
            // int, null or empty text gives 0, and text that cannot be parsed throws.
            if (typeof(T) == typeof(string))
            {
                return Value != null ? (T)(object)Value.ToString() : (T)(object)"";
            }
            else if (typeof(T) == typeof(int))
            {
                return Value != null && !string.IsNullOrEmpty(Value.ToString()) ? (T)(object)Int32.Parse(Value.ToString()) : default(T);
            }
            else if (typeof(T) == typeof(Double))
            {
                return Value != null && !string.IsNullOrEmpty(Value.ToString()) ? (T)(object)Double.Parse(Value.ToString()) : default(T);
            }
            else if (typeof(T) == typeof(uint))
            {
                return Value != null && !string.IsNullOrEmpty(Value.ToString()) ? (T)(object)UInt32.Parse(Value.ToString()) : default(T);
            }
            else if (typeof(T) == typeof(long))
            {
                return Value != null && !string.IsNullOrEmpty(Value.ToString()) ? (T)(object)Int64.Parse(Value.ToString()) : default(T);
            }
            else if (typeof(T) == typeof(DateTime))
            {
                // The exact formats from Connector are tried first with the invariant culture,
                // then a general current-culture parse; only the second failure reaches the
                // caller. Null or empty text gives DateTime.MinValue.
                if (Value != null && !string.IsNullOrEmpty(Value.ToString()))
                {
                    try
                    {
                        return (T)(object)DateTime.ParseExact(Value.ToString(), Connector.ISO8601DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    }
                    catch (Exception)
                    {
                        // 駄目な場合は別の方法をトライ
                    }
                    try
                    {
                        return (T)(object)DateTime.Parse(Value.ToString());
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    return (T)(object)DateTime.MinValue;
                }
            }

            // Any other T, such as bool, yields default(T) whatever Value holds.
            return default(T);
        }
        
        /// <summary>
        /// SQLで取得したデータから自身に一致するデータを探して初期化する
        /// </summary>
        /// <param name="data">SQLで取得したデータ</param>
        /// <returns>0:正常、-3：該当データなし（Null不可）</returns>
        public int SetMatchedItem(Dictionary<string, string> data)
        {

            // A missing column is an error only when it is not nullable; a nullable one returns
            // SUCCESS and keeps its current Value.
            if (data.ContainsKey(Name))
            {
                try
                {
                  // The conversion is only a check, and the raw string is what gets stored. For an
                  // int column, "3" stores "3" and GetValue<int> later gives 3, while "x" lands in
                  // the catch.
                  var result =  TypeDescriptor.GetConverter(ValueType).ConvertFromString(data[Name]);
                }
                catch (Exception)
                {
                    Value = null; // ValueType に変換できない場合は Value を空にして return する
                    return SUCCESS;
                }

                Value = data[Name];
            }
            else
            {
                if (NullAcceptable == false)
                {
                    return ERROR_NULL_DATA;
                }
            }

            return SUCCESS;
        }

    }
}
