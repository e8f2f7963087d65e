/*
 * Converts bytes to and from a URL-safe base64 form. Encoding produces standard base64, swaps '+'
 * and '/' for '-' and '_', and strips the padding. Decoding reverses the swap and restores the
 * padding from the length modulo 4. GuidExtensions.ToHash maps the two characters the other way
 * round, so the two outputs are not interchangeable.
 */
using System;

namespace CaldeDor.Extensions
{
    public static class Base64Url
    {

        public static string Encode(byte[] arg)
        {
            var s = Convert.ToBase64String(arg); // Regular base64 encoder
            s = s.Split('=')[0]; // Remove any trailing '='s
            s = s.Replace('+', '-'); // 62nd char of encoding
            s = s.Replace('/', '_'); // 63rd char of encoding
            return s;
        }

        public static byte[] Decode(string arg)
        {
            string s = arg;
            s = s.Replace('-', '+'); // 62nd char of encoding
            s = s.Replace('_', '/'); // 63rd char of encoding
            // Example: 16 bytes encode to 22 characters, and 22 % 4 is 2, so two '=' are appended
            // to reach 24. A remainder of 1 cannot come from any encoding and is rejected.
            switch (s.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2: s += "=="; break; // Two pad chars
                case 3: s += "="; break; // One pad char
                default: throw new System.Exception("Illegal base64url string!");
            }
            return Convert.FromBase64String(s); // Standard base64 decoder
        }
    }
}
