/*
 * Converts DateTime values to and from fixed text and numeric forms, builds Period ranges,
 * produces relative "ago" labels and rounds minutes. Timestamps are written in UTC with the write
 * format and read back with the looser read format. Numeric dates are 14- or 8-digit longs:
 * FromLongDates reads them through TryParseLongDate, and ToLongDateTime writes them back through
 * long.Parse. The methods hold no state, and only UtcToday reads the clock.
 */
using System;
using System.Globalization;
using CaldeDor.Date;

namespace CaldeDor.Extensions {
  public static class DateExtensions {

    public const string SimpleDateFormat = "yyyy-MM-dd";
    public const string SimpleTimeFormat = "HH:mm:ss";
    public const string SimpleDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    
    public const string TimestampWriteFormat = "yyyy-MM-ddTHH:mm:ss.ffffffK";
    /// <summary>
    /// The F specifiers make fraction digits optional, so inputs with zero to seven fraction digits
    /// parse, including the six fixed digits the write format produces.
    /// </summary>
    public const string TimestampReadFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFFK";
    public const long TimestampMinChange = 10L;

    public const string LongDateFormat = "yyyyMMddHHmmss";
    public const string ShortDateFormat = "yyyyMMdd";
    public const string ShortTimeFormat = "HHmmss";

    public const string Iso8601Format = "O";

    public static IntDateTime ToIntDateTime(this DateTime value) {
      return new IntDateTime(value);
    }
    
    public static Period FromLongDates(long from, long to) {
      // A bound that does not parse becomes null rather than failing the whole period.
      return new Period {
        From = from.TryParseLongDate(out DateTime fromDT, DateTimeStyles.AdjustToUniversal) ? fromDT : (DateTime?)null,
        To = to.TryParseLongDate(out DateTime toDT, DateTimeStyles.AdjustToUniversal) ? toDT : (DateTime?)null
      };
    }

    public static string ToTimestamp(this DateTime dt) {
      // A Local or Unspecified value is shifted to UTC first, so the K specifier writes Z.
      return dt.ToUniversalTime().ToString(TimestampWriteFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Try to parse string as timestamp.
    /// </summary>
    /// <param name="s"></param>
    /// <param name="dt"></param>
    /// <returns></returns>
    public static bool TryParseTimestamp(string s, out DateTime dt) {
      return DateTime.TryParseExact(
              s, new[] { TimestampReadFormat },
              CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
              out dt);
    }

    /// <summary>
    /// Parse string as timestamp. If format is invalid throws an exception.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static DateTime ParseTimestamp(string s) {
      if (!TryParseTimestamp(s, out DateTime result)) {
        throw new ArgumentException("Invalid timestamp format: " + s);
      }
      return result;
    }

    /// <summary>
    /// Try to parse long as dateTime. 
    /// Supports full date time (yyyyMMDDHHmmss) or date only (yyyyMMdd). 
    /// Return default, if longDate not valid date.
    /// </summary>
    public static bool TryParseLongDate(this long longDate, out DateTime dt, DateTimeStyles dateStyle = DateTimeStyles.AdjustToUniversal) {
      // The long is printed as plain digits and must match the 14-digit or the 8-digit pattern
      // exactly. Other lengths or negative values return false with dt left as default.
      return DateTime.TryParseExact(longDate.ToString(CultureInfo.InvariantCulture),
        new[] { LongDateFormat, ShortDateFormat }, CultureInfo.InvariantCulture, dateStyle, out dt);
    }

    /// <summary>
    /// Convert DateTime to long (yyyyMMddHHmmss or yyyyMMdd if ignoreTime)
    /// </summary>    
    public static long ToLongDateTime(this DateTime date, bool ignoreTime = false) {
      // Round-trips through the text form, so ignoreTime drops hours, minutes and seconds
      // entirely.
      return long.Parse(date.ToString(ignoreTime ? ShortDateFormat : LongDateFormat, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Calculates ago value for two dates.
    /// </summary>
    public static string GetTimeAgo(this DateTime to, DateTime from) {
      if (to < from) {
        throw new ArgumentOutOfRangeException("to", "Date 'to' must be more or equal than 'from'.");
      }
      // Buckets are tested in ascending order and the first threshold that fits wins. For example,
      // 4320 minutes passes the 2880 test and gives floor(4320/1440) = "3 days ago". Months count
      // 43200-minute units and years count 525600-minute units.
      TimeSpan timeSpan = to.Subtract(from);
      double secs = timeSpan.TotalSeconds;
      double mins = secs / 60;

      if (secs < 5)
        return "Just now";

      if (secs < 60)
        return Math.Floor(secs) + " seconds ago";

      if (secs < 120)
        return "A minute ago";

      if (mins < 60)
        return Math.Floor(mins) + " minutes ago";

      if (mins < 120)
        return "An hour ago";

      if (mins < 1440) {
        int hrs = (int)Math.Floor(mins / 60);
        return hrs + " hours ago";
      }

      if (mins < 2880)
        return "Yesterday";

      if (mins < 10080) {
        int days = (int)Math.Floor(mins / 1440);
        return days + " days ago";
      }

      if (mins < 20160)
        return "Last week";

      if (mins < 44640) {
        int wks = (int)Math.Floor(mins / 10080);
        return wks + " weeks ago";
      }

      // Covers 31 to 61 days. At 87840 minutes the months branch starts at floor(87840/43200) = 2.
      if (mins < 87840)
        return "Last month";

      if (mins < 525960) {
        int months = (int)Math.Floor(mins / 43200);
        return months + " months ago";
      }
      if (mins < 1052640)
        return "Last year";

      int yrs = (int)Math.Floor(mins / 525600);
      return yrs + " years ago";
    }

    public static Period MonthsFromCurrent(this DateTime date, int months) {
      return new Period {
        From = date.AddMonths(-months),
        To = date
      };
    }

    public static Period DaysFromCurrent(this DateTime date, int days) {
      return new Period {
        From = date.AddDays(-days),
        To = date
      };
    }

    /// <summary>
    /// Округление минут до одного из значений roundTo
    /// </summary>
    public static DateTime RoundMinutes(this DateTime date, int roundTo) {
      int m = date.Minute;
      // roundTo must be nonzero, since m % 0 throws DivideByZeroException. Seconds and smaller
      // parts are kept as they are.
      if (m % roundTo == 0) {
        return date;
      }

      DateTime result = date.AddMinutes(-1 * date.Minute);
      // Math.Round on decimal rounds halves to even, so with roundTo 10 a value of 25 becomes 20
      // and 35 becomes 40. With roundTo 15, 53 gives 60, which moves into the next hour.
      m = (int)Math.Round((decimal)m / roundTo) * roundTo;
      result = result.AddMinutes(m);

      return result;
    }

    /// <summary>
    /// Округление минут до одного из значений roundTo вверх
    /// </summary>
    public static DateTime RoundUpMinutes(this DateTime date, int roundTo) {
      int m = date.Minute;
      if (m % roundTo == 0) {
        return date;
      }

      DateTime result = date.AddMinutes(-1 * date.Minute);
      // Always moves to the next multiple above m. For example, 52 with roundTo 15 gives (3 + 1) *
      // 15 = 60, the start of the next hour.
      m = ((int)Math.Floor((decimal)m / roundTo) + 1) * roundTo;
      result = result.AddMinutes(m);

      return result;
    }

    /// <summary>
    /// Приводит дату к тиковым единицам от unix эпохи в миллисекундах
    /// </summary>
    public static double UnixTicks(this DateTime dt) {
      var d1 = new DateTime(1970, 1, 1);
      var d2 = dt.ToUniversalTime();
      // The epoch value has Unspecified kind and is used only for its ticks. The result keeps
      // fractional milliseconds.
      TimeSpan ts = new TimeSpan(d2.Ticks - d1.Ticks);
      return ts.TotalMilliseconds;
    }

    public static DateTime UtcToday() {
      var now = DateTime.UtcNow;
      // Midnight of the current UTC day, with Utc kind.
      return new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc);
    }

  }
}
