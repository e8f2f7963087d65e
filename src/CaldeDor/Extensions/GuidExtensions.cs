/*
 * Helpers for GUIDs: a compact 22-character text form and its inverse, a check for a nullable GUID
 * that is present and non-empty, a generator whose last six bytes follow the clock, and a short
 * hexadecimal code. No state is shared between them. Each call works only from its input, a fresh
 * NewGuid, or the current time.
 */
using System;
using System.Linq;

namespace CaldeDor.Extensions
{
    public static class GuidExtensions
    {
        //converts GUID to HashKey
        public static string ToHash(this Guid guid)
        {
            // A GUID's 16 bytes encode to 24 base64 characters, and the last two are always '=='.
            // Taking the first 22 drops exactly that padding.
            return Convert.ToBase64String(guid.ToByteArray()).Replace("/", "-").Replace("+", "_").Substring(0, 22);
        }

        //converts HashKey to GUID
        public static Guid FromHash(this string str, Guid defaultValue = default(Guid))
        {
            // Reverses ToHash by restoring the two swapped characters and adding back '=='. Input
            // that fails IsNotNullOrTrimEmpty returns defaultValue.
            return (!str.IsNotNullOrTrimEmpty()) ? defaultValue : new Guid(Convert.FromBase64String(str.Replace("-", "/").Replace("_", "+") + "=="));
        }

        public static bool IsNotNullAndEmpty(this Guid? guid) {
            // True only when the nullable has a value and that value differs from Guid.Empty.
            return (guid != null && guid != Guid.Empty);
        }

        /// <summary>
        /// Generates sequential guid
        /// </summary>
        public static Guid GenerateComb()
        {
            byte[] guidArray = Guid.NewGuid().ToByteArray();
            DateTime baseDate = new DateTime(1900, 1, 1);
            DateTime now = DateTime.Now;
            // Get the days and milliseconds which will be used to build the byte string   
            TimeSpan days = new TimeSpan(now.Ticks - baseDate.Ticks);
            TimeSpan msecs = now.TimeOfDay;

            // Convert to a byte array    
            // Note that SQL Server is accurate to 1/300th of a millisecond so we divide by 3.333333   
            byte[] daysArray = BitConverter.GetBytes(days.Days);
            // Example: at noon TimeOfDay is 43,200,000 ms, which becomes 12,960,001 units of about
            // 1/300 s.
            byte[] msecsArray = BitConverter.GetBytes((long)(msecs.TotalMilliseconds / 3.333333));

            // Reverse the bytes to match SQL Servers ordering     
            Array.Reverse(daysArray);
            Array.Reverse(msecsArray);

            // Copy the bytes into the guid       
            Array.Copy(daysArray, daysArray.Length - 2, guidArray, guidArray.Length - 6, 2);
            // The last two bytes of the day count and the last four bytes of the time value
            // overwrite the GUID's final six bytes. The first ten bytes stay random.
            Array.Copy(msecsArray, msecsArray.Length - 4, guidArray, guidArray.Length - 4, 4);

            return new Guid(guidArray);
        }

        public static string GuidShortcode()
        {
            var g = Guid.NewGuid().ToByteArray();
            // Multiplies together every byte plus one, starting from 1, so no factor is ever zero.
            var sum = g.Aggregate(seed: 1L, func: (current, b) => current * (b + 1));

            // Format x prints lowercase hexadecimal. A negative difference prints in its 16-digit
            // two's-complement form.
            return $"{sum - DateTime.Now.Ticks:x}";
        }
    }
}
