/*
 * Checks the date helpers. DateTimeSpan is a calendar difference from years down to smaller parts,
 * and ExtendedTimeSpan is either a month count or a TimeSpan. Period is a From/To range with
 * optional ends, and the DateTime extensions and CultureHelper handle parsing, rounding, relative
 * text and weeks. Several tests read the clock. Some switch the current culture mid-test and then
 * set it back to invariant.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CaldeDor.Date;
using CaldeDor.Extensions;
using CaldeDor.Globalization;
using Xunit;

namespace CaldeDor.Tests
{
    public class DateTests
    {
        public DateTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private static DateTime D(int y, int mo, int d, int h = 0, int mi = 0, int s = 0) => new DateTime(y, mo, d, h, mi, s);

        [Fact]
        public void Dates()
        {
            // Between accepts the dates in either order. From 2020-01-31, one year gives
            // 2021-01-31, one month clamps to 2021-02-28 and one day reaches 2021-03-01, plus 10
            // hours. Adding the span back restores the later date.
            var span = DateTimeSpan.Between(D(2021, 3, 1, 10), D(2020, 1, 31));
            Assert.Equal(new DateTimeSpan(1, 1, 1, 10, 0, 0, 0), span);
            Assert.Equal("{1:1:1:10:0:0:0}", span.ToString());
            Assert.Equal(D(2021, 3, 1, 10), D(2020, 1, 31) + span);
            // Subtraction walks back the same way: 2021-01-01 minus a year, a month and a day is
            // 2019-11-30, and minus 10 hours is 14:00 on the 29th.
            Assert.Equal(D(2019, 11, 29, 14), D(2021, 1, 1) - span);
            Assert.Null((DateTime?)null + span);
            Assert.True(span > new DateTimeSpan(1, 1, 0, 23, 0, 0, 0));
            Assert.True(new DateTimeSpan(0, 11, 30, 0, 0, 0, 0) < span);

            // The suffix m, in either case, counts months, so 2020-04-30 minus 3 months is
            // 2020-01-30. hh:mm:ss text is a plain TimeSpan.
            Assert.Equal(5, ExtendedTimeSpan.Parse("5M").Months);
            Assert.Equal(D(2020, 1, 30), (DateTime?)D(2020, 4, 30) - ExtendedTimeSpan.Parse("3m"));
            Assert.Equal(D(2020, 4, 29, 22, 30), (DateTime?)D(2020, 4, 30) - ExtendedTimeSpan.Parse("01:30:00"));

            // Date and time are packed as yyyyMMdd and HHmmss integers, so 03:04:05 loses its
            // leading zero and prints as 30405.
            Assert.Equal("20200102 30405", new IntDateTime(D(2020, 1, 2, 3, 4, 5)).Date + " " + D(2020, 1, 2, 3, 4, 5).ToIntDateTime().Time);

            // Both ends count as inside. Monday 1 to Friday 5 January 2024 gives 5 business days,
            // while Duration is the 4-day difference.
            var period = new Period { From = D(2024, 1, 1), To = D(2024, 1, 5) };
            Assert.True(period.IsInside(D(2024, 1, 5)));
            Assert.False(period.IsInside(D(2024, 1, 5, 0, 0, 1)));
            Assert.Equal(5, period.GetBusinessDays());
            Assert.Equal(new DateTimeSpan(0, 0, 4, 0, 0, 0, 0), period.Duration);

            Assert.Equal("2020-01-02T03:04:05.000000Z", new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToTimestamp());
            // The gap is the receiver minus the argument, and 4 seconds reads as just now.
            Assert.Equal("Just now", D(2020, 1, 1, 0, 0, 4).GetTimeAgo(D(2020, 1, 1)));
            // 10:07 is 2 minutes past 10:05 and 3 short of 10:10, so it rounds down.
            Assert.Equal(D(2020, 1, 1, 10, 5), D(2020, 1, 1, 10, 7).RoundMinutes(5));
            Assert.Equal(1000d, new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc).UnixTicks());
            Assert.Equal("January", D(2020, 1, 5).MonthName());
        }

        [Fact]
        public void DateTimeSpan_BetweenIsOrderFreeAndSpansMonthEnds()
        {
            // A leap-day start clamps: 2020-02-29 plus a year is 2021-02-28, which leaves one
            // hour.
            Assert.Equal(DateTimeSpan.Between(D(2020, 2, 29), D(2021, 2, 28, 1)), DateTimeSpan.Between(D(2021, 2, 28, 1), D(2020, 2, 29)));
            Assert.Equal(new DateTimeSpan(1, 0, 0, 1, 0, 0, 0), DateTimeSpan.Between(D(2020, 2, 29), D(2021, 2, 28, 1)));
            Assert.Equal(new DateTimeSpan(0, 0, 0, 0, 0, 0, 0), DateTimeSpan.Between(D(2020, 1, 1), D(2020, 1, 1)));
            Assert.Equal(0, new DateTimeSpan(1, 2, 3, 4, 5, 6, 7).CompareTo(new DateTimeSpan(1, 2, 3, 4, 5, 6, 7)));
            Assert.Equal(1, new DateTimeSpan().CompareTo("other"));
        }

        [Fact]
        public void ExtendedTimeSpan_ParseRulesAndSerialization()
        {
            // A bare number counts as days. A zero count or an unknown unit fails TryParse, a
            // missing number makes Parse throw and blank text throws even from TryParse.
            Assert.Equal(TimeSpan.FromDays(3), ExtendedTimeSpan.Parse("3").TimeSpan);
            Assert.False(ExtendedTimeSpan.TryParse("0m", out _));
            Assert.False(ExtendedTimeSpan.TryParse("3y", out _));
            Assert.Throws<FormatException>(() => ExtendedTimeSpan.Parse("m"));
            Assert.Throws<ArgumentNullException>(() => ExtendedTimeSpan.TryParse(" ", out _));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ExtendedTimeSpan(TimeSpan.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ExtendedTimeSpan(-1));
            Assert.Null((DateTime?)null - new ExtendedTimeSpan(1));
            Assert.Equal("2m", new ExtendedTimeSpan(2).ToString());

            // Both forms, a month count and a TimeSpan, must come back equal from a
            // BinaryFormatter round trip.
            foreach (var span in new[] { new ExtendedTimeSpan(2), new ExtendedTimeSpan(TimeSpan.FromHours(1)) })
            {
                var formatter = new BinaryFormatter();
                var stream = new MemoryStream();
                formatter.Serialize(stream, span);
                stream.Position = 0;
                Assert.Equal(span, formatter.Deserialize(stream));
            }
        }

        [Fact]
        public void Period_NamedPeriodsAndFromNow()
        {
            var today = DateTime.Today;
            // Yesterday runs from midnight a day ago to 23:59:59, and LastMonth ends one second
            // before this month's first day.
            var yesterday = Period.Yesterday;
            Assert.Equal(today.AddDays(-1), yesterday.From);
            Assert.Equal(today.AddSeconds(-1), yesterday.To);
            Assert.Equal(today, Period.Today.From);
            Assert.Equal(new DateTime(today.Year, today.Month, 1), Period.ThisMonth.From);
            var lastMonth = Period.LastMonth;
            Assert.Equal(new DateTime(today.Year, today.Month, 1).AddMonths(-1), lastMonth.From);
            Assert.Equal(new DateTime(today.Year, today.Month, 1).AddSeconds(-1), lastMonth.To);
            Assert.Equal(PeriodTypes.LastMonth, lastMonth.PeriodType);
            var ttly = Period.UtcTTLY;
            Assert.Equal(DateTimeKind.Utc, ttly.From.Value.Kind);
            Assert.Equal(new DateTime(ttly.To.Value.Year, ttly.To.Value.Month, 1), ttly.From.Value);
            Assert.Equal(DateTime.UtcNow.Date, Period.GetPeriod(PeriodTypes.Today, TimeZoneInfo.Utc).From);
            Assert.Throws<NotSupportedException>(() => Period.GetPeriod(PeriodTypes.Custom));

            var months = Period.MonthsFromNow(2, true);
            Assert.Equal(months.To.Value.AddMonths(-2), months.From);
            Assert.Equal(PeriodTypes.Custom, months.PeriodType);
            var minutes = Period.MinutesFromNow(5);
            Assert.Equal(minutes.To.Value.AddMinutes(-5), minutes.From);
        }

        [Fact]
        public void Period_RulesAndConversions()
        {
            // A period with no ends contains nothing, and a missing end leaves that side
            // unbounded.
            Assert.False(new Period().IsInside(D(2020, 1, 1)));
            Assert.True(new Period { To = D(2020, 1, 1) }.IsInside(D(2019, 1, 1)));
            Assert.False(new Period { From = D(2020, 1, 1) }.IsInside(D(2019, 1, 1)));
            Assert.Equal("After 2020-01-01T00:00:00.0000000", new Period { From = D(2020, 1, 1) }.ToString());
            // Business days include both end dates. Monday 1 to Monday 8 gives 6, Sunday 7 to
            // Saturday 13 gives 5, and a weekend alone gives 0.
            Assert.Equal(6, new Period { From = D(2024, 1, 1), To = D(2024, 1, 8) }.GetBusinessDays());
            Assert.Equal(5, new Period { From = D(2024, 1, 7), To = D(2024, 1, 13) }.GetBusinessDays());
            Assert.Equal(0, new Period { From = D(2024, 1, 6), To = D(2024, 1, 7) }.GetBusinessDays());

            var shifted = new Period { From = D(2020, 1, 1) };
            shifted.Shift(TimeSpan.FromHours(2));
            Assert.Equal(D(2020, 1, 1, 2), shifted.From);
            Assert.Null(shifted.To);
            Assert.Equal(D(2020, 1, 1, 10), Period.Hour(D(2020, 1, 1, 10, 59, 59)).From);
            Assert.Equal(D(2020, 1, 1, 10, 59), Period.Minute(D(2020, 1, 1, 10, 59, 59)).From);

            var utc = new Period { From = new DateTime(2020, 6, 1, 12, 0, 0, DateTimeKind.Utc) };
            Assert.Equal(utc.From, utc.ToLocalTime().ToUniversalTime().From);

            // The zone is UTC+1 with one extra hour from 1 March 02:00 to 1 October 03:00, for the
            // years 2000 to 2030.
            var rule = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(new DateTime(2000, 1, 1), new DateTime(2030, 12, 31), TimeSpan.FromHours(1),
                TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, 2, 0, 0), 3, 1),
                TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, 3, 0, 0), 10, 1));
            var zone = TimeZoneInfo.CreateCustomTimeZone("Test", TimeSpan.FromHours(1), "Test", "Test", "Test Summer", new[] { rule });
            // 02:30 on 1 October falls in the repeated hour and converts with the summer offset to
            // 00:30 UTC. 02:30 on 1 March falls in the skipped hour and converts with the standard
            // offset to 01:30 UTC.
            var converted = new Period { From = D(2020, 10, 1, 2, 30), To = D(2020, 3, 1, 2, 30) }.ToUniversalTime(zone);
            Assert.Equal(new DateTime(2020, 10, 1, 0, 30, 0, DateTimeKind.Utc), converted.From);
            Assert.Equal(new DateTime(2020, 3, 1, 1, 30, 0, DateTimeKind.Utc), converted.To);
            // Winter time uses the base offset, so 10:00 becomes 09:00 UTC, and a converted Hour
            // period reports Custom.
            Assert.Equal(new DateTime(2020, 1, 1, 9, 0, 0, DateTimeKind.Utc), new Period { To = D(2020, 1, 1, 10) }.ToUniversalTime(zone).To);
            Assert.Equal(PeriodTypes.Custom, Period.Hour(D(2020, 1, 1, 10)).ToUniversalTime(zone).PeriodType);
        }

        [Fact]
        public void DateExtensions_ParsingAndRounding()
        {
            // One fraction digit is read as tenths, so .1 becomes 100 ms, and a date without a
            // time is rejected.
            Assert.True(DateExtensions.TryParseTimestamp("2020-01-02T03:04:05.1Z", out var parsed));
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 100, DateTimeKind.Utc), parsed);
            Assert.Throws<ArgumentException>(() => DateExtensions.ParseTimestamp("2020-01-02"));
            Assert.Equal(20200102030405L, D(2020, 1, 2, 3, 4, 5).ToLongDateTime());
            Assert.Equal(20200102L, D(2020, 1, 2, 3, 4, 5).ToLongDateTime(true));
            Assert.True(20200102L.TryParseLongDate(out var shortDate));
            Assert.Equal(D(2020, 1, 2), shortDate);
            // Month 13 makes the reverse parse fail, and FromLongDates leaves To empty for the
            // value 1.
            Assert.False(20201340L.TryParseLongDate(out _));
            var fromLong = DateExtensions.FromLongDates(20200102030405L, 1L);
            Assert.Equal(D(2020, 1, 2, 3, 4, 5), fromLong.From);
            // th-TH uses the Thai Buddhist calendar by default. These asserts show that timestamps
            // and long dates still use Gregorian years.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            Assert.Equal("2020-01-02T03:04:05.000000Z", new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToTimestamp());
            Assert.Equal(20200102L, D(2020, 1, 2).ToLongDateTime(true));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Null(fromLong.To);
            Assert.Equal(D(2019, 11, 2), D(2020, 1, 2).MonthsFromCurrent(2).From);
            Assert.Equal(D(2019, 12, 31), D(2020, 1, 2).DaysFromCurrent(2).From);

            // 10:58 is nearest to 11:00 and carries into the hour, and RoundUpMinutes lifts 10:06
            // to 10:10.
            Assert.Equal(D(2020, 1, 1, 11, 0), D(2020, 1, 1, 10, 58).RoundMinutes(5));
            Assert.Equal(D(2020, 1, 1, 10, 10), D(2020, 1, 1, 10, 10).RoundMinutes(5));
            Assert.Equal(D(2020, 1, 1, 10, 10), D(2020, 1, 1, 10, 6).RoundUpMinutes(5));
            Assert.Equal(D(2020, 1, 1, 11, 0), D(2020, 1, 1, 10, 58).RoundUpMinutes(5));
            Assert.Equal(DateTime.UtcNow.Date, DateExtensions.UtcToday());
        }

        [Fact]
        public void GetTimeAgo_Bands()
        {
            var now = D(2020, 1, 1);
            // Each band is checked once. 90 seconds reads as a minute, 90 minutes as an hour, 30
            // hours as yesterday, 10 days as last week, 40 days as last month and 500 days as last
            // year, while larger gaps are counted.
            Assert.Equal("30 seconds ago", now.AddSeconds(30).GetTimeAgo(now));
            Assert.Equal("A minute ago", now.AddSeconds(90).GetTimeAgo(now));
            Assert.Equal("59 minutes ago", now.AddMinutes(59).GetTimeAgo(now));
            Assert.Equal("An hour ago", now.AddMinutes(90).GetTimeAgo(now));
            Assert.Equal("5 hours ago", now.AddHours(5).GetTimeAgo(now));
            Assert.Equal("Yesterday", now.AddHours(30).GetTimeAgo(now));
            Assert.Equal("3 days ago", now.AddDays(3).GetTimeAgo(now));
            Assert.Equal("Last week", now.AddDays(10).GetTimeAgo(now));
            Assert.Equal("3 weeks ago", now.AddDays(21).GetTimeAgo(now));
            Assert.Equal("Last month", now.AddDays(40).GetTimeAgo(now));
            Assert.Equal("4 months ago", now.AddDays(125).GetTimeAgo(now));
            Assert.Equal("Last year", now.AddDays(500).GetTimeAgo(now));
            Assert.Equal("3 years ago", now.AddYears(3).GetTimeAgo(now));
            // A receiver earlier than the argument gives a negative gap and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => now.GetTimeAgo(now.AddSeconds(1)));
        }

        [Fact]
        public void CultureHelper_CountriesWeeksAndMonths()
        {
            Assert.Equal("Norway", CultureHelper.GetCountryNameByIsoCode("no"));
            // An unknown code comes back upper-cased.
            Assert.Equal("ZZ", CultureHelper.GetCountryNameByIsoCode("zz"));
            // Invariant weeks start on Sunday, and week 1 holds 1 January. So Saturday 2 January
            // 2021 is in week 1 and Sunday 3 January opens week 2, and week 1 of 2021 starts on 27
            // December 2020.
            Assert.Equal(1, D(2021, 1, 2).GetWeekOfYear());
            Assert.Equal(2, D(2021, 1, 3).GetWeekOfYear());
            Assert.Equal("Jan", D(2021, 1, 3).MonthName(true));
            Assert.Equal(12, CultureHelper.GetMonthsNames().Length);
            Assert.Equal("Dec", CultureHelper.GetMonthsNames(true)[11]);

            var week = CultureHelper.GetWeekPeriod(2021, 2);
            Assert.Equal(D(2021, 1, 3), week.From);
            Assert.Equal(D(2021, 1, 9), week.To);
            Assert.Equal(D(2020, 12, 27), CultureHelper.GetWeekPeriod(2021, 1).From);
            // Under de-DE, weeks start on Monday and week 1 needs four days of the new year, so
            // 2023's week 1 starts on Monday 2 January.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(D(2023, 1, 2), CultureHelper.GetWeekPeriod(2023, 1).From);
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
    }
}
