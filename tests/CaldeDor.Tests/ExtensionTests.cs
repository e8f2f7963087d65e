/*
 * Exercises the CaldeDor extension helpers by calling each one and asserting its result or the
 * exception it raises. The areas covered are enum flags and Guid attributes, Guid short hashes and
 * COMB Guids, URL-safe and standard Base64, stream and GZip reading, collection and paging
 * helpers, string helpers, hashing, lenient parsing and task waiting. Each pair of tests covers
 * the normal results first and then the edge cases: null, empty, out-of-range and mismatched
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using CaldeDor.Attributes;
using CaldeDor.Date;
using CaldeDor.Extensions;
using Xunit;

namespace CaldeDor.Tests
{
    /// <summary>
    /// Red and Green carry Guid attributes and Green also carries a display name; Blue has neither,
    /// and the miss cases below use it.
    /// </summary>
    [Flags]
    public enum Color
    {
        [Guid("11111111-1111-1111-1111-111111111111")] Red = 1,
        [Guid("22222222-2222-2222-2222-222222222222"), DisplayName("Bright green")] Green = 2,
        Blue = 4
    }

    public class ExtensionTests
    {
        [Fact]
        public void Enum_Guid_Encoding()
        {
            // HasFlag is true only when every bit of the flag is set. Red|Blue lacks Green, so
            // Green|Blue gives false.
            Assert.True(EnumExtensions.HasFlag(Color.Red | Color.Blue, Color.Blue));
            Assert.False(EnumExtensions.HasFlag(Color.Red | Color.Blue, Color.Green | Color.Blue));
            Assert.Equal("This Time Last Month", PeriodTypes.TTLM.GetDisplayName());
            // With no DisplayName attribute, the member name is returned.
            Assert.Equal("Blue", Color.Blue.GetDisplayName());
            Assert.Equal(new Guid("22222222-2222-2222-2222-222222222222"), Color.Green.GetEnumGuid());
            Assert.Equal(Color.Red, new Guid("11111111-1111-1111-1111-111111111111").GetEnumByGuid<Color>());

            var guid = Guid.NewGuid();
            // 16 bytes take 24 Base64 characters, two of them padding, so the expected length of
            // 22 matches the unpadded form.
            Assert.Equal(22, guid.ToHash().Length);
            Assert.Equal(guid, guid.ToHash().FromHash());
            Assert.True(((Guid?)guid).IsNotNullAndEmpty());

            var bytes = new byte[] { 0xfb, 0xff, 0x01 };
            // The bits of fb ff 01 split into the 6-bit values 62, 63, 60 and 1. Standard Base64
            // writes these as "+/8B"; the URL-safe alphabet swaps in "-" and "_".
            Assert.Equal("-_8B", Base64Url.Encode(bytes));
            Assert.Equal(bytes, Base64Url.Decode("-_8B"));
            // "-w" is two characters with no padding and decodes to the single byte 0xfb.
            Assert.Equal(new byte[] { 0xfb }, Base64Url.Decode("-w"));

            var stream = new MemoryStream(bytes);
            // The position is moved to 2, yet ToBytes and ToBase64 both return all three bytes, so
            // reading starts from the beginning.
            stream.Position = 2;
            Assert.Equal(bytes, stream.ToBytes());
            Assert.Equal("+/8B", stream.ToBase64());
            Assert.Equal("+/8B", bytes.ToBase64());
            Assert.Equal(bytes, "+/8B".FromBase64());

            var zipped = new MemoryStream();
            // leaveOpen is true so the underlying MemoryStream can still be rewound and read after
            // the compressor is disposed.
            using (var zip = new GZipStream(zipped, CompressionMode.Compress, true))
                zip.Write(bytes, 0, bytes.Length);
            zipped.Position = 0;
            // A GZipStream cannot seek, yet ToBytes still returns the full decompressed content.
            // The first decompressor also leaves zipped open so it can be read a second time.
            Assert.Equal(bytes, new GZipStream(zipped, CompressionMode.Decompress, true).ToBytes());
            zipped.Position = 0;
            Assert.Equal("+/8B", new GZipStream(zipped, CompressionMode.Decompress).ToBase64());
        }

        [Fact]
        public void Enum_RulesAndMisses()
        {
            // A zero flag has no bits to check, so it counts as present. A null value gives false,
            // while a null flag throws.
            Assert.True(EnumExtensions.HasFlag(Color.Red, (Color)0));
            Assert.False(EnumExtensions.HasFlag(null, Color.Red));
            Assert.Throws<ArgumentNullException>(() => EnumExtensions.HasFlag(Color.Red, null));
            // Comparing members of two different enum types is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => EnumExtensions.HasFlag(Color.Red, PeriodTypes.Today));
            // The Try form returns Guid.Empty for a member with no Guid attribute, while
            // GetEnumGuid throws.
            Assert.Equal(Guid.Empty, Color.Blue.TryGetEnumGuid());
            Assert.Throws<ArgumentException>(() => Color.Blue.GetEnumGuid());
            Assert.False(Guid.Empty.TryGetEnumByGuid<Color>(out _));
            // A type argument that is not an enum gives false rather than an exception.
            Assert.False(Guid.NewGuid().TryGetEnumByGuid<int>(out _));
            Assert.Throws<ArgumentException>(() => Guid.NewGuid().GetEnumByGuid<Color>());
        }

        [Fact]
        public void Guid_And_Base64_Rules()
        {
            var fallback = Guid.NewGuid();
            // Whitespace input yields the given fallback Guid.
            Assert.Equal(fallback, " ".FromHash(fallback));
            Assert.False(((Guid?)null).IsNotNullAndEmpty());
            Assert.False(((Guid?)Guid.Empty).IsNotNullAndEmpty());

            var comb = GuidExtensions.GenerateComb().ToByteArray();
            // Bytes 10 and 11 of a COMB Guid hold the days since 1900-01-01, high byte first,
            // truncated to 16 bits by the mask.
            Assert.Equal((DateTime.Now - new DateTime(1900, 1, 1)).Days & 0xffff, comb[10] << 8 | comb[11]);
            Assert.NotEqual(GuidExtensions.GuidShortcode(), GuidExtensions.GuidShortcode());

            // Five characters leave a remainder of 1 after groups of four, which no Base64 length
            // can have.
            Assert.ThrowsAny<Exception>(() => Base64Url.Decode("abcde"));
            Assert.Throws<ArgumentNullException>(() => ((byte[])null).ToBase64());
            Assert.Throws<ArgumentException>(() => "".FromBase64());
            using (var closed = new MemoryStream())
            {
                closed.Dispose();
                Assert.Throws<ArgumentException>(() => closed.ToBytes());
            }
        }

        [Fact]
        public void Helpers()
        {
            // In matches when the value equals any of the listed items.
            Assert.True(3.In(1, 2, 3));
            // Section(2) cuts the sequence into chunks of two; the last chunk holds whatever is
            // left.
            Assert.Equal(new[] { "1,2", "3" }, new[] { 1, 2, 3 }.Section(2).Select(s => string.Join(",", s)));
            Assert.True(new int[0].IsEmpty());
            Assert.False(((int[])null).IsAny());
            // Subsets follow binary counting over element positions. Mask 3 (binary 011) gives
            // "1,2" and mask 4 (binary 100) gives "3".
            Assert.Equal(new[] { "", "1", "2", "1,2", "3", "1,3", "2,3", "1,2,3" }, new[] { 1, 2, 3 }.AllSubsets().Select(s => string.Join(",", s)));
            var dict = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
            Assert.Equal(new[] { 1, 2 }, dict.ValuesToArray());
            Assert.Equal(new[] { "a", "b" }, dict.KeysToList());
            var seen = new List<string>();
            // The callback receives the index and then the item, and the return value is the
            // number of items visited.
            Assert.Equal(2, new[] { "x", "y" }.ForEach((i, s) => seen.Add(i + s)));
            Assert.Equal(new[] { "0x", "1y" }, seen);
            // Page numbers start at zero. Page 1 of size 2 skips 2 items and yields 3 and 4; page
            // 2 on the queryable skips 4 items and yields only 5.
            Assert.Equal(new[] { 3, 4 }, Enumerable.Range(1, 5).GetPage(1, 2));
            Assert.Equal(new[] { 5 }, Enumerable.Range(1, 5).AsQueryable().GetPage(2, 2));
            // Order is ignored, but each value must occur the same number of times in both
            // collections.
            Assert.True(new[] { 1, 2, 2 }.AreEquivalentCollections(new[] { 2, 1, 2 }));
            Assert.Single(new[] { "a", "A" }.ToSet(StringComparer.OrdinalIgnoreCase));

            Assert.Equal("a-1", "{0}-{1}".F("a", 1));
            // The cropped result is four characters long, counting the ellipsis.
            Assert.Equal("abc…", "abcdef".Crop(4));
            // "\r\n" and "\n" are each replaced by a single separator.
            Assert.Equal("a b c", "a\r\nb\nc".ReplaceLineBreaks(" "));
            Assert.Equal(new[] { "a", "b" }, "a;b".SafeSplit(';'));
            Assert.True("Hello".Contains("ELL", StringComparison.OrdinalIgnoreCase));
            Assert.True("hello".IsIgnoreCaseEqual("HELLO"));

            // Null arguments are expected to leave both RSHash and DjbHash unchanged.
            Assert.Equal(ObjectExtentions.RSHash(1, 2), ObjectExtentions.RSHash(1, null, 2));
            Assert.Equal(ObjectExtentions.DjbHash(1, 2), ObjectExtentions.DjbHash(null, 1, 2));
            Assert.Equal(ObjectExtentions.GetHashCode(new[] { 1, 2 }), ObjectExtentions.GetHashCode(new List<int> { 1, 2 }.AsEnumerable()));
            // Combining a hash with one more value must equal hashing all three values at once.
            // The next line shows that argument order matters.
            Assert.Equal(ObjectExtentions.GetHashCode(1, 2).CombineHashCode(3), ObjectExtentions.GetHashCode(1, 2, 3));
            Assert.NotEqual(ObjectExtentions.GetHashCode(1, 2), ObjectExtentions.GetHashCode(2, 1));
            Assert.Equal(12, "12".GetInt());
            Assert.Equal(5, "x".TryInt(5));
            Assert.Equal(2.5m, 2.5.TryDecimal());
            Assert.True("true".TryBool());
            Assert.Equal(7L, "x".TryLong(7));
            Assert.Equal(new DateTime(2020, 1, 2), "2020-01-02".TryDateTime());
            Assert.Equal(Guid.Empty, "x".TryGuid());
            Assert.Equal(Guid.Empty, ((object)null).TryGuid());
            Assert.Equal(new Guid("11111111-1111-1111-1111-111111111111"), "11111111-1111-1111-1111-111111111111".GetGuid());
            object boxed = "s";
            Assert.Equal("s", boxed.Of<string>());
            Assert.True(boxed.Is<string>());
            Assert.Null(boxed.As<int[]>());
            // Between includes the lower bound and excludes the upper one.
            Assert.True(5.Between(5, 6));
            Assert.False(6.Between(5, 6));
            Assert.Equal("Bright green", typeof(Color).GetField("Green").GetAttribute<DisplayNameAttribute>().Name);
            Assert.Null(typeof(Color).GetField("Blue").GetAttribute<DisplayNameAttribute>());
            // A string is not treated as a collection of objects.
            Assert.Null("abc".AsObjectsCollection());
            Assert.Equal(new object[] { 1, 2 }, new[] { 1, 2 }.AsObjectsCollection());
            Assert.Equal(typeof(Color), ObjectExtentions.GetType("CaldeDor.Tests.Color"));
            Assert.Null(ObjectExtentions.GetType("No.Such.Type"));

            // Await returns the task's result.
            Assert.Equal(4, Task.FromResult(4).Await());
            Assert.True(TaskHelper.CompletedTask.IsCompleted);
        }

        [Fact]
        public void Helpers_BadArgumentsRaiseArgumentExceptions()
        {
            Assert.Throws<ArgumentNullException>(() => ((string)null).In("a"));
            // ToList enumerates the sections, so the exception is expected by the time it
            // finishes.
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1 }.Section(0).ToList());
            Assert.Throws<ArgumentNullException>(() => ((int[])null).AllSubsets());
            // An empty input yields no subsets at all, not one empty subset, and 63 elements are
            // rejected outright.
            Assert.Empty(new int[0].AllSubsets());
            Assert.Throws<ArgumentException>(() => Enumerable.Range(0, 63).AllSubsets());
            Assert.Throws<ArgumentException>(() => new[] { 1 }.GetPage(-1, 1));
            Assert.Throws<ArgumentException>(() => new[] { 1 }.AsQueryable().GetPage(0, 0));
            Assert.Throws<ArgumentNullException>(() => new[] { 1 }.ForEach(null));
            Assert.False(new[] { 1, 1 }.AreEquivalentCollections(new[] { 1, 2 }));
            // A null element is not equivalent to 1.
            Assert.False(new int?[] { null, 1 }.AreEquivalentCollections(new int?[] { 1, 1 }));
            Assert.False(((int[])null).AreEquivalentCollections(new int[0]));
            Assert.Throws<FormatException>(() => "x".GetGuid());
            // A fault in the task is expected to surface wrapped in AggregateException.
            Assert.Throws<AggregateException>(() => Task.FromException<int>(new IOException()).Await());
        }
    }
}
