/*
 * Describes a time range whose From and To ends may each be missing, where a missing end means no
 * bound. Named ranges such as Today or LastMonth start from today's midnight and the current
 * moment (local, UTC or in a given zone), and the private GetPeriod reshapes that pair for each
 * PeriodTypes value. The *FromNow, Hour and Minute helpers build Custom ranges that end at the
 * current or given time. Other members test membership, count weekdays, shift the ends, and
 * convert both ends between local time, UTC and a named zone while keeping PeriodType.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using CaldeDor.Extensions;

namespace CaldeDor.Date
{
    [DataContract(Namespace = "ws.tradesite.example")]
    public struct Period
    {
        [DataMember]
        public DateTime? From { get; set; }

        [DataMember]
        public DateTime? To { get; set; }

        [DataMember]
        public PeriodTypes PeriodType { get; private set; }

        /// <summary>
        /// An open end becomes DateTime.MinValue or MaxValue so that arithmetic still works on
        /// unbounded ranges.
        /// </summary>
        [IgnoreDataMember]
        public DateTime StrictFrom { get { return From ?? DateTime.MinValue; } }

        [IgnoreDataMember]
        public DateTime StrictTo { get { return To ?? DateTime.MaxValue; } }

        /// <summary>
        /// Between orders its own arguments, so passing To first still gives a non-negative span.
        /// </summary>
        [IgnoreDataMember]
        public DateTimeSpan Duration { get { return DateTimeSpan.Between(StrictTo, StrictFrom); } }

        [IgnoreDataMember]
        public TimeSpan Length { get { return StrictTo - StrictFrom; } }

        public override string ToString()
        {
            if ((!From.HasValue) && (!To.HasValue))
                return "Period not defined";
            if (!From.HasValue)
                return "Before " + To.Value.ToString("O");
            if (!To.HasValue)
                return "After " + From.Value.ToString("O");

            return "Between " + From.Value.ToString("O") + " and " + To.Value.ToString("O");
        }

        public static Period Today
        {
            get { return GetPeriod(PeriodTypes.Today); }
        }

        public static Period Yesterday
        {
            get { return GetPeriod(PeriodTypes.Yesterday); }
        }

        public static Period ThisMonth
        {
            get { return GetPeriod(PeriodTypes.ThisMonth); }
        }

        public static Period LastMonth
        {
            get { return GetPeriod(PeriodTypes.LastMonth); }
        }

        public static Period LastYear
        {
            get { return GetPeriod(PeriodTypes.LastYear); }
        }

        public static Period TTLM
        {
            get { return GetPeriod(PeriodTypes.TTLM); }
        }

        public static Period TTLY
        {
            get { return GetPeriod(PeriodTypes.TTLY); }
        }

        public static Period UtcToday
        {
            get { return GetPeriod(PeriodTypes.Today, true); }
        }

        public static Period UtcYesterday
        {
            get { return GetPeriod(PeriodTypes.Yesterday, true); }
        }

        public static Period UtcThisMonth
        {
            get { return GetPeriod(PeriodTypes.ThisMonth, true); }
        }

        public static Period UtcLastMonth
        {
            get { return GetPeriod(PeriodTypes.LastMonth, true); }
        }

        public static Period UtcLastYear
        {
            get { return GetPeriod(PeriodTypes.LastYear, true); }
        }

        public static Period UtcTTLM
        {
            get { return GetPeriod(PeriodTypes.TTLM, true); }
        }

        public static Period UtcTTLY
        {
            get { return GetPeriod(PeriodTypes.TTLY, true); }
        }

        /// <summary>
        /// Starts from midnight of the current day and the current moment, read in UTC when isUtc
        /// is set, before the private overload reshapes them.
        /// </summary>
        public static Period GetPeriod(PeriodTypes period, bool isUtc = false)
        {
            var from = isUtc ? DateExtensions.UtcToday() : DateTime.Today;
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;

            return GetPeriod(period, from, to);
        }

        /// <summary>
        /// Uses the zone's current wall-clock time as the end and midnight of that day as the
        /// start.
        /// </summary>
        public static Period GetPeriod(PeriodTypes period, TimeZoneInfo timeZone)
        {
            var toDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);
            var from = toDate.Date;

            return GetPeriod(period, from, toDate);
        }

        /// <summary>
        /// Today, and any value with no case below, keeps the range from midnight to now unchanged;
        /// Custom throws.
        /// </summary>
        private static Period GetPeriod(PeriodTypes period, DateTime from, DateTime to)
        {
            switch (period)
            {
                case PeriodTypes.Yesterday:
                    // Order matters: to is taken from the unchanged midnight before from moves
                    // back a day, giving yesterday from 00:00:00 to 23:59:59.
                    to = from.AddSeconds(-1);
                    from = from.AddDays(-1);
                    break;

                case PeriodTypes.ThisMonth:
                    // Runs from 00:00 on the first of the current month up to now.
                    from = new DateTime(from.Year, from.Month, 1, 0, 0, 0, 0, from.Kind);
                    break;

                case PeriodTypes.LastMonth:
                    // From 15 March: date is 15 February, from becomes 1 February 00:00, and to is
                    // 1 March minus one day plus 23:59:59, the last whole second of February.
                    // Milliseconds within that second fall outside the range under IsInside.
                    var date = from.AddMonths(-1);
                    from = new DateTime(date.Year, date.Month, 1, 0, 0, 0, 0, date.Kind);
                    to = from.AddMonths(1).AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59);
                    break;

                case PeriodTypes.TTLM:
                    // The same window one month back: to is now minus one month, and from is the
                    // first of that month.
                    to = to.AddMonths(-1);
                    from = new DateTime(to.Year, to.Month, 1, 0, 0, 0, 0, to.Kind);
                    break;

                case PeriodTypes.TTLY:
                    // Like TTLM but one year back: from the first of the month a year ago to this
                    // moment a year ago.
                    to = to.AddYears(-1);
                    from = new DateTime(to.Year, to.Month, 1, 0, 0, 0, 0, to.Kind);
                    break;

                case PeriodTypes.LastYear:
                    // Covers only the single calendar month one year back, from its first day to
                    // its last whole second, built the same way as LastMonth.
                    var prev = from.AddYears(-1);
                    from = new DateTime(prev.Year, prev.Month, 1, 0, 0, 0, 0, prev.Kind);
                    to = from.AddMonths(1).AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59);
                    break;

                case PeriodTypes.Custom:
                    throw new NotSupportedException("The Custom period type not supported.");

            }

            return new Period
            {
                PeriodType = period,
                From = from,
                To = to
            };
        }

        /// <summary>
        /// Each *FromNow helper ends at the current moment and starts count units earlier, as
        /// PeriodTypes.Custom. A negative count puts From after To, and IsInside then matches
        /// nothing.
        /// </summary>
        public static Period YearsFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddYears(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom};
        }

        public static Period MonthsFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddMonths(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom };
        }

        public static Period DaysFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddDays(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom };
        }

        public static Period HoursFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddHours(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom };
        }

        public static Period MinutesFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddMinutes(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom };
        }

        public static Period SecondsFromNow(int count = 1, bool isUtc = false)
        {
            var to = isUtc ? DateTime.UtcNow : DateTime.Now;
            var from = to.AddSeconds(-count);

            return new Period { From = from, To = to, PeriodType = PeriodTypes.Custom };
        }

        /// <summary>
        /// Both ends are inclusive. A period with no ends contains nothing, and a single missing
        /// end leaves that side unbounded.
        /// </summary>
        public bool IsInside(DateTime date)
        {
            if ((this.From == null) && (this.To == null))
                return false;
            if (From == null)
                return date <= To.Value;
            if (To == null)
                return date >= From.Value;

            return (From.Value <= date) && (date <= To.Value);
        }

        /// <summary>
        /// http://stackoverflow.com/questions/1044688/c-sharp-calculate-business-days
        /// </summary>
        public long GetBusinessDays()
        {
            // Counts Monday-to-Friday days with both ends included. Whole weeks give five days per
            // seven, the day-of-week difference corrects the partial week, and a Saturday end or a
            // Sunday start is taken off. Monday to the next Friday: TotalDays is 4, so (4*5 -
            // (1-5)*2)/7 = 28/7 = 4, plus 1 gives 5. Fractional days are truncated by the final
            // cast.
            var businessDays = 1 + ((StrictTo - StrictFrom).TotalDays * 5 - (StrictFrom.DayOfWeek - StrictTo.DayOfWeek) * 2) / 7;
            if (StrictTo.DayOfWeek == DayOfWeek.Saturday) businessDays--;
            if (StrictFrom.DayOfWeek == DayOfWeek.Sunday) businessDays--;
            return (long)businessDays;
        }

        /// <summary>
        /// Period is a struct, so this changes only the variable it is called on, and a call on a
        /// copy leaves the original as it was. A missing end stays missing.
        /// </summary>
        public void Shift(TimeSpan time)
        {
            if (From.HasValue) From = From.Value.Add(time);
            if (To.HasValue) To = To.Value.Add(time);
        }

        public static Period Hour(DateTime value)
        {
            // Runs from the start of value's hour, with the same Kind, to value itself.
            return new Period { From = new DateTime(value.Year, value.Month, value.Day, value.Hour, 0, 0, value.Kind), To = value, PeriodType = PeriodTypes.Custom };
        }

        public static Period Minute(DateTime value)
        {
            return new Period { From = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0, value.Kind), To = value, PeriodType = PeriodTypes.Custom };
        }

        /// <summary>
        /// Each end uses DateTime.ToUniversalTime, so Utc values stay as they are and Local or
        /// Unspecified values are treated as local time. A missing end stays missing.
        /// </summary>
        public Period ToUniversalTime()
        {
            DateTime? from = From;
            DateTime? to = To;

            if (from != null)
                from = from.Value.ToUniversalTime();

            if (to != null)
                to = to.Value.ToUniversalTime();

            return new Period()
            {
                From = from,
                To = to,
                PeriodType = PeriodType
            };
        }

        public Period ToUniversalTime(TimeZoneInfo fromTimeZone)
        {
            var utcFrom = default(DateTime?);
            var utcTo = default(DateTime?);

            if (From != null)
            {
                var from = From.Value;
                // A local time that repeats when clocks go back is resolved with the larger of its
                // two offsets, which picks the earlier UTC instant. With offsets of +1 h and +2 h,
                // 02:30 becomes 00:30 UTC.
                if (fromTimeZone.IsAmbiguousTime(from))
                    utcFrom = DateTime.SpecifyKind(from.Add(-fromTimeZone.GetAmbiguousTimeOffsets(from).Max()), DateTimeKind.Utc);
                else
                    utcFrom = TimeZoneInfo.ConvertTimeToUtc(from, fromTimeZone);
            }

            if (To != null)
            {
                var to = To.Value;

                // TimeZoneInfo.ConvertTimeToUtc throws for a local time skipped when clocks go
                // forward, so such a time is first moved forward by the covering rule's
                // DaylightDelta, past the gap.
                if (fromTimeZone.IsInvalidTime(to))
                {
                    var rule = GetAdjustmentRule(fromTimeZone, to);
                    to = to.Add(rule.DaylightDelta);
                }

                if (fromTimeZone.IsAmbiguousTime(to))
                    utcTo = DateTime.SpecifyKind(to.Add(-fromTimeZone.GetAmbiguousTimeOffsets(to).Max()), DateTimeKind.Utc);
                else
                    utcTo = TimeZoneInfo.ConvertTimeToUtc(to, fromTimeZone);
            }

            return new Period()
            {
                From = utcFrom,
                To = utcTo,
                PeriodType = PeriodType
            };
        }

        /// <summary>
        /// Each end uses DateTime.ToLocalTime, so Local values stay as they are and Utc or
        /// Unspecified values are treated as UTC.
        /// </summary>
        public Period ToLocalTime()
        {
            DateTime? from = From;
            DateTime? to = To;

            if (from != null)
                from = from.Value.ToLocalTime();

            if (to != null)
                to = to.Value.ToLocalTime();

            return new Period()
            {
                From = from,
                To = to,
                PeriodType = PeriodType
            };
        }

        private static TimeZoneInfo.AdjustmentRule GetAdjustmentRule(TimeZoneInfo timeZoneInfo, DateTime dateTime)
        {
            var rules = timeZoneInfo.GetAdjustmentRules();
            DateTime date = dateTime.Date;
            // Matches on the date part only. First throws InvalidOperationException when no rule
            // covers that date.
            return rules.First(adjustment => adjustment.DateStart <= date && adjustment.DateEnd >= date);
        }
    }
}
