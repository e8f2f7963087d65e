/*
 * Turns single values and rows into CSV fields. Null becomes an empty field; strings, Guids and
 * DateTimes are always quoted; collections go through JSON; other values are quoted only when
 * their text holds a comma or a quote, with inner quotes doubled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldeDor.Extensions;

namespace CaldeDor.Csv
{
    public class CsvConverter
    {
        public string ToCsvString(object o)
        {
            if (o == null)
            {
                return "";
            }
            else if (o is string)
            {
                return "\"" + o.ToString().Replace("\"", "\"\"") + "\"";
            }
            else if (o is Guid)
            {
                return "\"" + o + "\"";
            }
            else if (o is DateTime)
            {
                return "\"" + ((DateTime)o).ToTimestamp() + "\"";
            }
            else
            {
                var s = o.ToString();

                // This check comes after the string branch, so a string never reaches it. The JSON
                // result is passed back through this method, and its own branch then quotes and
                // escapes it.
                if (o is IEnumerable)
                {
                    return ToCsvString(o.SerializeToJson());
                }
                else if (s.Contains(',') || s.Contains('"'))
                {
                    return "\"" + s.Replace("\"", "\"\"") + "\"";
                }
                else
                {
                    return s;
                }
            }
        }

        public string ToCsvString(IEnumerable<object> values)
        {
            // Fields are joined without a trailing comma. An empty sequence gives an empty string.
            return String.Join(",", values.Select(ToCsvString));
        }
    }
}
