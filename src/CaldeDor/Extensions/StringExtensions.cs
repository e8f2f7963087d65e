/*
 * Adds null-tolerant string checks, formatting, cropping and splitting helpers.
 */
using System;
using System.Globalization;

namespace CaldeDor.Extensions {
  public static class StringExtensions
  {
    public static string F(this string str, params object[] args) {
      return string.Format(str, args);
    }

    public static bool IsNullOrEmpty(this String str) {
      return string.IsNullOrEmpty(str);
    }

    public static bool IsNotNullOrEmpty(this String str) {
      return !string.IsNullOrEmpty(str);
    }

    /// <summary>
    /// By default only spaces are trimmed, so a string of tabs or line breaks counts as non-empty.
    /// </summary>
    public static bool IsNotNullOrTrimEmpty(this String s, char[] trimChars = null) {
      if (trimChars == null) {
        trimChars = new[] {' '};
      }
      
      return s != null && s.Trim(trimChars).Length > 0;
    }
    
    public static bool IsNullOrTrimEmpty(this String s) {
      return !IsNotNullOrTrimEmpty(s);
    }

    public static string Crop(this String s, int max, string cropEnd = @"…") {
      if (string.IsNullOrEmpty(s))
        return s;

      // max includes the cropEnd length, so "abcdef" with max 4 gives "abc…". A max shorter than
      // cropEnd makes Substring throw.
      return s.Length <= max ? s : string.IsNullOrEmpty(cropEnd) ? s.Substring(0, max) : s.Substring(0, max - cropEnd.Length) + cropEnd;
    }

    public static string ReplaceLineBreaks(this string s, string replacement)
    {
      if (IsNotNullOrEmpty(s)) {
        // "\r\n" is replaced first so the pair yields one replacement, not two.
        return s.Replace("\r\n", replacement).Replace("\r", replacement).Replace("\n", replacement);
      }
      // An empty input also returns null, not an empty string.
      return null;
    }

    public static string[] SafeSplit(this string s, char separator)
    {
      // A null input or one made only of spaces yields an empty array instead of a single blank
      // element.
      if (IsNullOrTrimEmpty(s)) {
        return new string[0];
      }

      return s.Split(separator);
    }
    
    public static bool Contains(this string source, string toCheck, StringComparison comp) {
      return source.IndexOf(toCheck, comp) >= 0;
    }

    public static bool IsIgnoreCaseEqual(this string source, string toCheck) {
      return string.Compare(source, toCheck, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0;
    }
  }
}
