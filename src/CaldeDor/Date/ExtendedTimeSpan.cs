/*
 * Holds either a positive whole number of months or a non-zero TimeSpan, never both, and subtracts
 * it from a nullable DateTime. The public and deserialising constructors all pass through the
 * private validating constructor, so instances built through them keep that rule. TryParse tries
 * TimeSpan text first, then an integer followed by 'm' or 'M' for months. ToString writes the same
 * two shapes, so its output parses back.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeDor.Date
{
    [Serializable]
    public class ExtendedTimeSpan : ISerializable
    {
        public Int32? Months
        {
            get;
            private set;
        }

        public TimeSpan? TimeSpan { get; private set; }

        /// <summary>
        /// Writes both properties, one of them null, under the names the deserialising constructor
        /// reads.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo information, StreamingContext context)
        {
            information.AddValue("Months", Months, typeof (Int32?));
            information.AddValue("TimeSpan", TimeSpan, typeof (TimeSpan?));
        }

        private ExtendedTimeSpan()
        {}

        private ExtendedTimeSpan(Int32? months = null, TimeSpan? span = null)
        {
            // Throws when both values or neither are set; the XOR is false only when exactly one
            // has a value.
            if (span.HasValue ^ !months.HasValue)
                throw new ArgumentException("Only one argument may be not null");

            if (span.HasValue)
            {
                // Checks whole milliseconds, so a span under 1 ms truncates to 0 and is rejected,
                // while a negative span of at least 1 ms is accepted.
                if ((long) span.Value.TotalMilliseconds == 0L)
                    throw new ArgumentOutOfRangeException("span", "timeSpan should be more then 1 millisecond");
            }

            if (months.HasValue)
            {
                if (months <= 0) throw new ArgumentOutOfRangeException("months", "Argument should be positive");
            }

            TimeSpan = span;
            Months = months;
        }

        public ExtendedTimeSpan(SerializationInfo information, StreamingContext context) : this((Int32?)information.GetValue("Months", typeof(Int32?)), (TimeSpan?)information.GetValue("TimeSpan", typeof(TimeSpan?)))
        {
        }

        public ExtendedTimeSpan(int months) : this(months, null)
        {
        }

        public ExtendedTimeSpan(TimeSpan timeSpan) : this(null, timeSpan)
        {
        }

        public static ExtendedTimeSpan Parse(string str)
        {
            ExtendedTimeSpan span;
            if (TryParse(str, out span))
                return span;
            throw new FormatException($"Cannot parse provided string: '{str}'");
        }

        /// <summary>
        /// Blank or null input throws ArgumentNullException instead of returning false. TimeSpan
        /// text wins first, so "3" reads as three days. "2m" fails as a TimeSpan and becomes two
        /// months. Any other unit letter, or a count that is zero or negative, returns false.
        /// </summary>
        public static bool TryParse(string str, out ExtendedTimeSpan span)
        {
            if (string.IsNullOrWhiteSpace(str))
                throw new ArgumentNullException();

            TimeSpan timeSpan;
            if (System.TimeSpan.TryParse(str, out timeSpan) && (long)timeSpan.TotalMilliseconds != 0L)
            {
                span = new ExtendedTimeSpan(timeSpan);
                return true;
            }

            int count;
            char unit;

            if (ParseNum(str, out count, out unit))
            {
                switch (unit)
                {
                    case 'm':
                        span = new ExtendedTimeSpan(count);
                        return true;
                }
            }

            span = null;
            return false;
        }

        private static bool ParseNum(string str, out int count, out char unit)
        {
            // Takes the last character, lower-cased, as the unit, and requires the rest to be an
            // int above zero; "12M" gives count 12 and unit 'm'.
            unit = char.ToLower(str.Last());
            var numberString = str.Substring(0, str.Length - 1);

            return int.TryParse(numberString, out count) && count > 0;
        }

        /// <summary>
        /// A null date stays null. Months go through AddMonths, which clamps to the month end,
        /// while a TimeSpan is subtracted exactly.
        /// </summary>
        public static DateTime? operator - (DateTime? dt, ExtendedTimeSpan span)
        {
            if (!dt.HasValue) return null;
            if (span.Months.HasValue)
                return dt.Value.AddMonths(-span.Months.Value);
            if (span.TimeSpan.HasValue)
                return dt - span.TimeSpan.Value;

            return dt;
        }

        private bool Equals(ExtendedTimeSpan other)
        {
            return Months == other.Months && TimeSpan.Equals(other.TimeSpan);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((ExtendedTimeSpan) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Months.GetHashCode()*397) ^ TimeSpan.GetHashCode();
            }
        }

        public override string ToString()
        {
            // Gives "6m" for months or TimeSpan text such as "01:30:00"; Parse accepts both.
            return Months.HasValue ? $"{Months}m" : (TimeSpan.HasValue ? TimeSpan.ToString() : "");
        }
    }
}
