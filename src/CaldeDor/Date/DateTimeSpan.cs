/*
 * Holds a calendar-aware difference as separate counts of years, months, days, hours, minutes,
 * seconds and milliseconds, kept as given and never normalised. Between walks forward from the
 * earlier instant in whole years, then whole months, then whole days, and splits what is left
 * (under a day) into clock parts. The DateTime operators apply the counts one unit at a time, from
 * years down. Equality, hashing and ordering all work field by field, so two spans of equal length
 * that are split differently are not equal and are not ordered by length.
 */
using System;

namespace CaldeDor.Date
{
    [Serializable]
    public struct DateTimeSpan : IComparable, IComparable<DateTimeSpan>, IEquatable<DateTimeSpan>, IFormattable
    {
        /// <summary>
        /// Steps of the Between loop, run in this order. Each phase ends the first time one more
        /// unit would pass the later date.
        /// </summary>
        private enum Phase
        {
            Years,
            Months,
            Days,
            Done
        }

        /// <summary>
        /// Fields hold any int, including negatives or values beyond a unit's usual range, because
        /// the constructor copies them without checks.
        /// </summary>
        private readonly int _years;
        private readonly int _months;
        private readonly int _days;
        private readonly int _hours;
        private readonly int _minutes;
        private readonly int _seconds;
        private readonly int _milliseconds;

        public DateTimeSpan(int years, int months, int days, int hours, int minutes, int seconds, int milliseconds)
        {
            _years = years;
            _months = months;
            _days = days;
            _hours = hours;
            _minutes = minutes;
            _seconds = seconds;
            _milliseconds = milliseconds;
        }

        public int Years
        {
            get { return _years; }
        }

        public int Months
        {
            get { return _months; }
        }

        public int Days
        {
            get { return _days; }
        }

        public int Hours
        {
            get { return _hours; }
        }

        public int Minutes
        {
            get { return _minutes; }
        }

        public int Seconds
        {
            get { return _seconds; }
        }

        public int Milliseconds
        {
            get { return _milliseconds; }
        }

        /// <summary>
        /// Argument order does not matter, since the dates are swapped so that date1 is the earlier
        /// one. Example in a leap year, from 31 January 10:00 to 1 March 09:00: one year would pass
        /// date2, so years is 0. One month gives 29 February 10:00 but two would give 31 March, so
        /// months is 1 and current becomes 29 February 10:00. One day would reach 1 March 10:00, so
        /// days is 0. The 23 hours left give {0:1:0:23:0:0:0}. Equal dates give all zeros.
        /// </summary>
        public static DateTimeSpan Between(DateTime date1, DateTime date2)
        {
            if (date2 < date1)
            {
                DateTime t = date1;
                date1 = date2;
                date2 = t;
            }

            DateTime current = date1;
            int years = 0;
            int months = 0;
            int days = 0;

            Phase phase = Phase.Years;
            DateTimeSpan span = new DateTimeSpan();

            while (phase != Phase.Done)
            {
                TimeSpan timeSpan;

                switch (phase)
                {
                    case Phase.Years:
                        // Each test adds the running count plus one to the phase's fixed start
                        // rather than stepping from the last result, so month-end clamping happens
                        // once and does not compound: 31 January plus two months is 31 March, not
                        // 29 March by way of 29 February.
                        if (current.AddYears(years + 1) > date2)
                        {
                            phase = Phase.Months;
                            // current moves only when a phase ends, so the next phase counts from
                            // the end of the whole years.
                            current = current.AddYears(years);
                        }
                        else
                            years++;
                        break;
                    case Phase.Months:
                        if (current.AddMonths(months + 1) > date2)
                        {
                            phase = Phase.Days;
                            current = current.AddMonths(months);
                        }
                        else
                            months++;
                        break;
                    case Phase.Days:
                        if (current.AddDays(days + 1) > date2)
                        {
                            current = current.AddDays(days);
                            // The remainder here is under one day, so its Days part is zero and
                            // only hours down to milliseconds are kept; ticks below a millisecond
                            // are dropped.
                            timeSpan = date2 - current;
                            span = new DateTimeSpan(years, months, days,
                                                    timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
                            phase = Phase.Done;
                        }
                        else
                            days++;
                        break;
                }
            }

            return span;
        }

        /// <summary>
        /// Mixes all seven fields, the same ones Equals compares, so equal spans hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = _years;
                result = (result * 397) ^ _months;
                result = (result * 397) ^ _days;
                result = (result * 397) ^ _hours;
                result = (result * 397) ^ _minutes;
                result = (result * 397) ^ _seconds;
                result = (result * 397) ^ _milliseconds;
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is DateTimeSpan && Equals((DateTimeSpan)obj);
        }

        /// <summary>
        /// Anything that is not a DateTimeSpan, null included, returns 1 and so sorts before this
        /// value.
        /// </summary>
        public int CompareTo(object obj)
        {
            return obj is DateTimeSpan ? CompareTo((DateTimeSpan) obj) : 1;
        }

        /// <summary>
        /// Compares field by field from years down, with no conversion between units. {0:13:...}
        /// sorts before {1:0:...}, and 40 days sorts after one month only if the month counts are
        /// equal.
        /// </summary>
        public int CompareTo(DateTimeSpan other)
        {
            if (other.Years != Years)
                return Years.CompareTo(other.Years);
            if (other.Months != Months)
                return Months.CompareTo(other.Months);
            if (other.Days != Days)
                return Days.CompareTo(other.Days);
            if (other.Hours != Hours)
                return Hours.CompareTo(other.Hours);
            if (other.Minutes != Minutes)
                return Minutes.CompareTo(other.Minutes);
            if (other.Seconds != Seconds)
                return Seconds.CompareTo(other.Seconds);
            if (other.Milliseconds != Milliseconds)
                return Milliseconds.CompareTo(other.Milliseconds);
            return 0;
        }

        public bool Equals(DateTimeSpan other)
        {
            return _years == other._years && _months == other._months && _days == other._days && _hours == other._hours && _minutes == other._minutes && _seconds == other._seconds && _milliseconds == other._milliseconds;
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// format and formatProvider are ignored. The output is every field joined by colons inside
        /// braces, such as {1:2:0:3:0:0:0}.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider = null)
        {
            return "{" + string.Join(":",
                                     new[] {Years, Months, Days, Hours, Minutes, Seconds, Milliseconds}) + "}";
        }

        /// <summary>
        /// The static object.Equals boxes both values and reaches Equals(object), so this is
        /// field-by-field equality.
        /// </summary>
        public static bool operator ==(DateTimeSpan left, DateTimeSpan right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(DateTimeSpan left, DateTimeSpan right)
        {
            return !Equals(left, right);
        }

        public static bool operator >(DateTimeSpan left, DateTimeSpan right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator <(DateTimeSpan left, DateTimeSpan right)
        {
            return right.CompareTo(left) > 0;
        }

        public static bool operator >=(DateTimeSpan left, DateTimeSpan right)
        {
            return left.CompareTo(right) >= 0;
        }

        public static bool operator <=(DateTimeSpan left, DateTimeSpan right)
        {
            return right.CompareTo(left) >= 0;
        }

        /// <summary>
        /// Units are subtracted largest first, and each Add clamps to the month end, so subtracting
        /// a span and then adding it back need not return the start. In a leap year, 31 March minus
        /// one month is 29 February, and adding one month gives 29 March.
        /// </summary>
        public static DateTime operator -(DateTime left, DateTimeSpan right)
        {
            return
                left.AddYears(-right.Years)
                    .AddMonths(-right.Months)
                    .AddDays(-right.Days)
                    .AddHours(-right.Hours)
                    .AddMinutes(-right.Minutes)
                    .AddSeconds(-right.Seconds)
                    .AddMilliseconds(-right.Milliseconds);
        }

        /// <summary>
        /// Years, then months, then days, then clock parts. The order matters near month ends: 31
        /// January plus one month and one day is the last day of February plus one day.
        /// </summary>
        public static DateTime operator +(DateTime left, DateTimeSpan right)
        {
            return
                left.AddYears(right.Years)
                    .AddMonths(right.Months)
                    .AddDays(right.Days)
                    .AddHours(right.Hours)
                    .AddMinutes(right.Minutes)
                    .AddSeconds(right.Seconds)
                    .AddMilliseconds(right.Milliseconds);
        }

        /// <summary>
        /// A null date stays null; otherwise the DateTime operator does the work.
        /// </summary>
        public static DateTime? operator -(DateTime? left, DateTimeSpan right)
        {
            return left.HasValue ? left.Value - right : (DateTime?) null;
        }

        public static DateTime? operator +(DateTime? left, DateTimeSpan right)
        {
            return left.HasValue ? left.Value + right : (DateTime?)null;
        }
    }
}
