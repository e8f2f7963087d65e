/*
 * Converts a stream or a byte array to bytes or base64 text, and decodes base64 text back to
 * bytes, using the standard alphabet with padding. The stream readers first rewind seekable
 * streams to the start. The result therefore covers the whole stream whatever its current
 * position, and the stream's position is moved as a side effect.
 */
using System;
using System.IO;

namespace CaldeDor.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ToBytes(this Stream stream)
        {
            Ensure.Argument.Is(stream.CanRead, nameof(stream));
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return bytes.ToArray();
        }
        public static string ToBase64(this byte[] byteArray)
        {
            Ensure.Argument.NotNull(byteArray, nameof(byteArray));

            return Convert.ToBase64String(byteArray);
        }

        public static string ToBase64(this Stream stream)
        {
            return Convert.ToBase64String(stream.ToBytes());
        }

        public static byte[] FromBase64(this string str)
        {
            Ensure.Argument.NotNullOrEmpty(str, nameof(str));
            return Convert.FromBase64String(str);
        }
    }
}
