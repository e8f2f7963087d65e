/*
 * Looks up calendar and region data that depend on culture: an English country name from a region
 * code, the week number and month name of a date, the list of month names, and the date range of a
 * numbered week. Lookups take an optional format provider, and a null provider gives the current
 * culture's format info. The week calculations take their week rule and first weekday from the
 * current culture.
 */
using System;
using System.Globalization;
using System.Linq;
using CaldeDor.Date;

namespace CaldeDor.Globalization
{
    public static class CultureHelper
    {
        public static string GetCountryNameByIsoCode(string isoCode)
        {
            isoCode = isoCode.ToUpper();
            try
            {
                var ri = new RegionInfo(isoCode);
                return ri.EnglishName;
            }
            catch
            {
                // An unknown code makes RegionInfo throw. The exception is caught and the
                // upper-cased input is returned instead. A null code throws earlier, at ToUpper,
                // outside the try.
                return isoCode;
            }
        }

        public static int GetWeekOfYear(this DateTime date, IFormatProvider provider = null)
        {
            var currentInfo = DateTimeFormatInfo.GetInstance(provider) ?? DateTimeFormatInfo.InvariantInfo;
            // The calendar comes from the provider, but the week rule and the first weekday always
            // come from the current culture.
            return currentInfo.Calendar.GetWeekOfYear(date, CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
        }

        public static string MonthName(this DateTime date, bool abbreviate = false, IFormatProvider provider = null)
        {
            var currentInfo = DateTimeFormatInfo.GetInstance(provider) ?? DateTimeFormatInfo.InvariantInfo;
            return abbreviate ? currentInfo.GetAbbreviatedMonthName(date.Month) : currentInfo.GetMonthName(date.Month);
        }

        public static string[] GetMonthsNames(bool abbreviate = false, IFormatProvider provider = null)
        {
            var currentInfo = DateTimeFormatInfo.GetInstance(provider) ?? DateTimeFormatInfo.InvariantInfo;
            // Both arrays have 13 slots, and the last one is empty for 12-month calendars.
            // TakeWhile stops at the first empty slot, which gives 12 names.
            return (abbreviate ? currentInfo.AbbreviatedMonthNames : currentInfo.MonthNames).TakeWhile(m => m != string.Empty).ToArray();
        }

        public static Period GetWeekPeriod(int year, int weekOfYear)
        {
            var baseDate = new DateTime(year, 1, 1);
            // Example: with Monday (1) as the first weekday and a year that starts on a Thursday
            // (4), addition is -3, which steps back into the previous year. A year starting on a
            // Sunday (0) gives -6.
            var addition = -(((int)baseDate.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7); //subtract to reach first day of first week
            var dateOfFirstFirstWeekDay = baseDate.AddDays(addition);

            int week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(baseDate, CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
            // Under the FirstDay rule the year's first day is always in week 1, so the week number
            // is shifted to zero-based. Under the other rules that day can fall in the previous
            // year's last week, and then no shift is made.
            if (week <= 1)//If the starting first week of the year, then move to the previous week
                weekOfYear -= 1;

            // Example: week 3 with the shift applied starts 2 * 7 = 14 days after the first week's
            // start, and lastDay is six days later.
            var firstDay = dateOfFirstFirstWeekDay.AddDays(weekOfYear * 7);//Each week is exactly 7 days
            var lastDay = firstDay.AddDays(6);//since it's exactly 7 days a week, then last day must be 6 days after first day

            return new Period
            {
                From = firstDay,
                To = lastDay
            };
        }
    }
}
