/*
 * Tests for the core library: an in-process cache with expirations and change monitors plus the
 * query and property caches, salted SHA-1 and SHA-256 and file digests, logging through trace
 * listeners and a swappable logger factory, a dynamic object sent through JSON and XML, operation
 * results chained with Do, Success and Error, the serializers, and data-annotation validation.
 * Global state a test changes, such as Trace.Listeners or Log.LoggerProvider, is restored in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using CaldeDor.Cache;
using CaldeDor.Cryptography;
using CaldeDor.Diagnostics;
using CaldeDor.Dynamic;
using CaldeDor.Extensions;
using CaldeDor.Serialization;
using CaldeDor.Validation;
using Xunit;

namespace CaldeDor.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Caching()
        {
            using (var cache = new InProcessMemoryCache<int, string>("test"))
            {
                cache.Set(1, "one", DateTimeOffset.Now.AddMinutes(1));
                cache.Set(2, "two", new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(1) });
                // This entry is already past its absolute expiration when added, so it is never
                // returned.
                cache.Set(3, "gone", DateTimeOffset.Now.AddSeconds(-1));

                Assert.Equal("one", cache[1]);
                Assert.True(cache.Contains(2));
                Assert.False(cache.Contains(3));
                Assert.Null(cache[3]);
                Assert.Equal(new[] { "one", "two" }, cache.GetAllValues().OrderBy(v => v));

                // The monitor takes keys in string form; deleting key 1 then marks it changed.
                var monitor = cache.CreateCacheEntryChangeMonitor(new[] { "1" });
                cache.Delete(1);
                Assert.False(cache.Contains(1));
                Assert.True(monitor.HasChanged);
            }

            QueryCache.AddQuery(typeof(CoreTests), "select", "T", "SELECT 1");
            // Adding the same type, name and key again keeps the first query, as the next assert
            // shows.
            QueryCache.AddQuery(typeof(CoreTests), "select", "T", "SELECT 2");
            Assert.Equal("SELECT 1", QueryCache.GetQuery(typeof(CoreTests), "select", "T"));
            Assert.Null(QueryCache.GetQuery(typeof(CoreTests), "select", "U"));

            // GetOrAdd returns the dictionary it stored, so the indexer must give back that same
            // instance.
            var props = PropertyCache.GlobalCache.GetOrAdd(typeof(CoreTests).TypeHandle, h => new Dictionary<string, System.Reflection.PropertyInfo>());
            Assert.Same(props, PropertyCache.GlobalCache[typeof(CoreTests).TypeHandle]);
        }

        [Fact]
        public void Hashing()
        {
            var cBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("c"));
            // Both calls must produce the digest that GetSH1 returns below for a file holding
            // "abc"; the second passes "c" as Base64 text together with false.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Hex(Sha1CryptoHelper.EncryptToSHA("c", "ab")));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Hex(Sha1CryptoHelper.EncryptToSHA("ab", cBase64, false)));
            const string sha256 = "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD";
            Assert.Equal(sha256, Hex(Sha256CryptoHelper.EncryptToSHA("bc", "a")));
            Assert.Equal(sha256, Hex(Sha256CryptoHelper.EncryptToSHA("ab", cBase64, false)));
            // æ and ø would both become '?' under ASCII, so differing digests show the text keeps
            // those characters apart.
            Assert.NotEqual(Sha1CryptoHelper.EncryptToSHA("pæss", "s"), Sha1CryptoHelper.EncryptToSHA("pøss", "s"));
            Assert.NotEqual(Sha256CryptoHelper.EncryptToSHA("pæss", "s"), Sha256CryptoHelper.EncryptToSHA("pøss", "s"));

            var file = new FileInfo(Path.GetTempFileName());
            File.WriteAllText(file.FullName, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", file.GetMD5());
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", file.GetSH1());
        }

        private static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");

        /// <summary>
        /// Collects everything written to it, so the test can search the whole trace output as one
        /// string.
        /// </summary>
        private class TextListener : TraceListener
        {
            public readonly StringBuilder Text = new StringBuilder();
            public override void Write(string message) => Text.Append(message);
            public override void WriteLine(string message) => Text.AppendLine(message);
        }

        [Fact]
        public void Logging()
        {
            var listener = new TextListener();
            // Trace.Listeners is global, so the listener is removed in finally whatever happens in
            // between.
            Trace.Listeners.Add(listener);
            try
            {
                var log = Log.GetLogger<CoreTests>();
                log.Info("info {0}", 1);
                // Without arguments the braces stay as written, as the assert on "warn {x}" below
                // expects.
                log.Warning("warn {x}");
                log.Error("error {0}", "e");
                log.Debug("debug");
                log.Error(new InvalidOperationException("boom"));
                log.Error(new InvalidOperationException("bad {json}"), "arg");
                this.TraceMessage("traced", MessageCategory.Error);
                this.TraceEnterMember();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            var text = listener.Text.ToString();
            Assert.Contains("Information: 0 : info 1", text);
            Assert.Contains("Warning: 0 : warn {x}", text);
            Assert.Contains("Error: 0 : error e", text);
            Assert.Contains("Verbose: 0 : debug", text);
            Assert.Contains("System.InvalidOperationException: boom", text);
            Assert.Contains("System.InvalidOperationException: bad {json}", text);
            // TraceMessage prefixes a tab and the calling member, and TraceEnterMember writes an
            // Information line that starts with a tab.
            Assert.Contains("\tCoreTests.Logging(). traced", text);
            Assert.Contains("Information: 0 : \t", text);

            var lines = new List<string>();
            var previous = Log.LoggerProvider;
            // The provider is a factory for loggers; this one appends lines to the list as the
            // level letter then the message, "W w2". The previous provider is restored in finally.
            Log.LoggerProvider = t => new ListLogger(lines);
            try
            {
                Log.GetLogger(typeof(CoreTests)).Warning("w{0}", 2);
            }
            finally
            {
                Log.LoggerProvider = previous;
            }
            Assert.Equal(new[] { "W w2" }, lines);

            Assert.Equal(LogLevel.Debug, Log.GetLevel());
            Assert.Equal("/var/log/caldedor", Log.GetPath());
        }

        [Fact]
        public void Dynamic()
        {
            dynamic d = new SerializableDynamicObject();
            d.Name = "box";
            d.Count = 3;

            Assert.Equal("box", d.Name);
            Assert.Equal(3, d.Count);
            // Reading a member that was never set gives null instead of throwing.
            Assert.Null(d.Missing);

            string json = new JsonNetSerializer().Serialize((SerializableDynamicObject)d);
            Assert.Equal("{\"Name\":\"box\",\"Count\":3}", json);
            dynamic fromJson = json.DeserializeFromJson<SerializableDynamicObject>();
            // After the JSON round trip Count is a long, since Json.NET reads integers as Int64;
            // the XML round trip below keeps it an int.
            Assert.Equal(3L, fromJson.Count);

            dynamic fromXml = ((SerializableDynamicObject)d).SerializeToXml().DeserializeFromXml<SerializableDynamicObject>();
            Assert.Equal("box", fromXml.Name);
            Assert.Equal(3, fromXml.Count);
        }

        [Fact]
        public void Results()
        {
            IOperationResult start = new OperationResult();
            var calls = new List<string>();

            // On success the Success handler runs and Error is skipped, so this chain records only
            // "success".
            var ok = start.Do(() => new OperationResult<int> { Value = 5 })
                .Success(r => { calls.Add("success"); return r; })
                .Error(e => { calls.Add("error"); return e; });
            Assert.Equal(5, ((OperationResult<int>)ok).Value);
            Assert.True(((OperationResult)ok).IsSuccess);

            // IOException is listed as handled, so Do returns an ExceptionOperationResult and only
            // the Error handler runs, adding "error: disk".
            var failed = start.Do(() => throw new IOException("disk"), new[] { typeof(IOException) })
                .Success(r => { calls.Add("success"); return r; })
                .Error(e => { calls.Add("error: " + e.Exception.Message); return e; });
            Assert.IsType<ExceptionOperationResult>(failed);
            Assert.Equal(new[] { "success", "error: disk" }, calls);

            Assert.Same(start, start.Do(() => { }));
            // FileNotFoundException derives from IOException yet is still rethrown, so handled
            // types must match exactly; with no list at all the exception is rethrown.
            Assert.Throws<FileNotFoundException>(() => start.Do(() => throw new FileNotFoundException(), new[] { typeof(IOException) }));
            Assert.Throws<IOException>(() => start.Do(() => throw new IOException()));
            Assert.Throws<ArgumentNullException>(() => ((IOperationResult)null).Success(r => r));

            var error = new ExceptionOperationResult(3, new Exception("Timeout"));
            Assert.False(error.IsSuccess);
            // ToString writes "#" and the status, then " : " and the message when it is not blank;
            // a message of spaces gives just "#0".
            Assert.Equal("#3 : Timeout", error.ToString());
            Assert.Equal("#0", new OperationResult { Message = " " }.ToString());

#pragma warning disable 618
            var legacy = new LegacyResult();
            // Try turns a handled exception into the result built by GetOperationResult, here
            // status 2, and follows the same exact-type rule as Do.
            Assert.Equal(2, legacy.Try(() => throw new IOException(), new[] { typeof(IOException) }).Status);
            Assert.Throws<FileNotFoundException>(() => legacy.Try(() => throw new FileNotFoundException(), new[] { typeof(IOException) }));
            Assert.Throws<IOException>(() => legacy.Try(() => throw new IOException()));
        }

        private class LegacyResult : OperationResultBase
        {
            protected override IOperationResult GetOperationResult(Exception exception) => new OperationResult { Status = 2, Message = exception.Message };
        }

        [DataContract]
        public class Stamp
        {
            [DataMember] public DateTime At { get; set; }
            [DataMember] public string Name { get; set; }
        }

        [Fact]
        public void Serialization()
        {
            var stamp = new Stamp { At = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), Name = "s" };

            Assert.Equal("s", stamp.SerializeToJson().DeserializeFromJson<Stamp>().Name);
            Assert.Equal("s", ((dynamic)"{\"Name\":\"s\"}".DeserializeFromJson()).Name.ToString());

            // The legacy JsonSerializer is obsolete, so warning 618 stays suppressed until the
            // restore below; it writes dates in round-trip format with Z for UTC.
            var legacy = new JsonSerializer();
            var json = legacy.Serialize(stamp);
            Assert.Contains("\"At\":\"2020-01-02T03:04:05.0000000Z\"", json);
            Assert.Equal(stamp.At, legacy.Deserialize<Stamp>(json).At);
#pragma warning restore 618

            var xml = stamp.SerializeToXml();
            Assert.Equal(stamp.At, xml.DeserializeFromXml<Stamp>().At);
            // A document type declaration in the input is refused: the XmlException reaches the
            // caller wrapped in SerializationException.
            Assert.IsType<XmlException>(Assert.Throws<SerializationException>(() => ("<!DOCTYPE x [<!ENTITY e \"v\">]>" + xml).DeserializeFromXml<Stamp>()).InnerException);
        }

        public class Order
        {
            [Required] public string Customer { get; set; }
            [Range(1, 10)] public int Quantity { get; set; }
        }

        public class Code : IValidatableObject
        {
            [StringLength(2), RegularExpression("a+")] public string Value { get; set; }
            public IEnumerable<ValidationResult> Validate(ValidationContext context) { yield return new ValidationResult("Whole."); }
        }

        [Fact]
        public void Validation()
        {
            // Customer is missing for [Required] and 11 lies outside [Range(1, 10)], so both
            // members are reported.
            var result = ValidationHelper.ValidateEntity(new Order { Quantity = 11 });

            Assert.True(result.HasError);
            Assert.Equal(new[] { "Customer", "Quantity" }, result.GetErrors().Keys.OrderBy(k => k));
            Assert.Contains("Customer", new DraririxValidationException("invalid", result).Errors.Keys);
            Assert.False(ValidationHelper.ValidateEntity(new Order { Customer = "c", Quantity = 1 }).HasError);
            Assert.Null(new DraririxValidationException("invalid", null).Errors);

            // "bbb" breaks both the length and the pattern rule, and the two messages share the
            // single key "Value". Validate is not reported, since the object-level check runs only
            // after its property rules pass.
            var twice = Assert.Single(ValidationHelper.ValidateEntity(new Code { Value = "bbb" }).GetErrors());
            Assert.Equal("Value", twice.Key);
            Assert.Contains("maximum length of 2", twice.Value);
            Assert.Contains("must match", twice.Value);
            // With a valid property Validate runs, and its result, which names no member, is filed
            // under the empty key.
            Assert.Equal("Whole.", ValidationHelper.ValidateEntity(new Code { Value = "a" }).GetErrors()[""]);
        }
    }
}
