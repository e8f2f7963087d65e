/*
 * Exercises DataPoint, a record of named dimensions looked up without regard to case. The tests
 * cover CSV and JSON loading with type inference, slicing, grouping, joins, CSV-style logging and
 * equality. Most tests run over the shared Sales array. The logging test swaps the static logger
 * provider and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using CaldeDor.Dataspace;
using CaldeDor.Diagnostics;
using CaldeDor.Extensions;
using Xunit;

namespace CaldeDor.Tests
{
    public class DataspaceTests
    {
        public DataspaceTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private static DataPoint Point(string json) => json.ToDataPoint();

        /// <summary>
        /// Amounts are JSON integers, so they load as long. Only the third point has a Tags list,
        /// which the slice tests rely on.
        /// </summary>
        private static readonly DataPoint[] Sales =
        {
            Point("{\"City\":\"Oslo\",\"Product\":\"Tea\",\"Amount\":3}"),
            Point("{\"City\":\"Bergen\",\"Product\":\"Coffee\",\"Amount\":5}"),
            Point("{\"City\":\"Oslo\",\"Product\":\"Coffee\",\"Amount\":2,\"Tags\":[\"a\",\"b\"]}")
        };
        [Fact]
        public void Dp_Csv()
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            File.WriteAllText(input,
                "Name,Count,Price,Id,When,Tags,Empty\n" +
                "\"Smith, \"\"J\"\"\",3,2.5,6f9619ff-8b86-d011-b42d-00c04fc964ff,2020-01-02T03:04:05.000000Z,\"[1,\"\"a\"\"]\",\n");

            // Cells are typed by their content: 3 becomes long, 2.5 decimal, the GUID text a Guid,
            // the timestamp a UTC DateTime and the bracketed JSON a list. The empty last cell
            // leaves no dimension at all, while the out list keeps every header name as written.
            var points = DataHelper.ReadCsv(input, out var dimensions);

            Assert.Equal(new[] { "Name", "Count", "Price", "Id", "When", "Tags", "Empty" }, dimensions);
            var dp = Assert.Single(points);
            Assert.Equal("Smith, \"J\"", dp["name"]);
            Assert.Equal(3L, dp["Count"]);
            Assert.Equal(2.5m, dp["Price"]);
            Assert.Equal(new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), dp["Id"]);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), dp["When"]);
            Assert.Equal(new List<object> { 1L, "a" }, dp["Tags"]);
            Assert.DoesNotContain("EMPTY", dp.GetDimensions());

            // Saving and reading back must give equal points through both the path and the stream
            // overloads, so each type has to be inferred again from the written text.
            points.SaveCsv(output);
            var read = DataHelper.ReadCsv(output);
            Assert.Single(read);
            Assert.True(points.SequenceEqual(read));
            using (var stream = File.OpenRead(output))
                Assert.True(points.SequenceEqual(DataHelper.ReadCsv(stream)));
        }
    
        [Fact]
        public void Dp_Slice()
        {
            var oslo = Sales.Slice(new Coordinate("city", "Oslo"));
            Assert.Equal(new object[] { 3L, 2L }, oslo.Select(p => p["Amount"]));

            // Coordinates on the same dimension are alternatives, and different dimensions must
            // all match. City Bergen or Oslo, and Product Coffee, leaves Amounts 5 and 2, in input
            // order.
            var either = Sales.Slice(new Coordinate("City", "Bergen"), new Coordinate("City", "Oslo"), new Coordinate("Product", "Coffee"));
            Assert.Equal(new object[] { 5L, 2L }, either.Select(p => p["Amount"]));

            // An array value matches any of its elements. Against the Tags list, one value must be
            // among the tags and an array needs one shared tag, so {"x","a"} hits the third point
            // and {"x"} none.
            Assert.Equal(new object[] { 3L, 5L }, Sales.Slice(new Coordinate("Amount", new[] { 3L, 5L })).Select(p => p["Amount"]));
            Assert.Equal(new object[] { 2L }, Sales.Slice(new Coordinate("Tags", "b")).Select(p => p["Amount"]));
            Assert.Equal(new object[] { 2L }, Sales.Slice(new Coordinate("Tags", new[] { "x", "a" })).Select(p => p["Amount"]));
            Assert.Empty(Sales.Slice(new Coordinate("Tags", new[] { "x" })));
        }

        [Fact]
        public void Dp_Group()
        {
            // Groups follow the order in which their keys first appear, Oslo then Bergen. The
            // callback fills each group point from its members, here Total 3+2=5 for Oslo.
            var groups = Sales.Group((g, points) => g["Total"] = points.Sum(p => (long)p["Amount"]), "City").ToArray();

            Assert.Equal(new[] { "CITY: Oslo, TOTAL: 5", "CITY: Bergen, TOTAL: 5" }, groups.Select(g => g.ToString()));
            // Two key dimensions give one group per distinct pair: Oslo/Tea, Bergen/Coffee and
            // Oslo/Coffee.
            Assert.Equal(3, Sales.Group((g, points) => { }, "City", "Product").Count());
        }

        [Fact]
        public void Dp_Join()
        {
            var prices = new[] { Point("{\"Product\":\"Tea\",\"Price\":1.5}") };
            var stock = new[] { Point("{\"Item\":\"Tea\",\"Qty\":4}"), Point("{\"Item\":\"Milk\",\"Qty\":1}") };

            // Item on the stock side is matched to Product on the price side, and each dimension
            // gets its side's prefix. GetDimensions returns the names upper-cased and sorted.
            var inner = stock.InnerJoin(prices, "Item", "Product", "s.", "p.").ToArray();
            var left = stock.LeftJoin(prices, "Item", "Product", "s.", "p.").ToArray();

            Assert.Equal(new[] { "P.PRICE", "P.PRODUCT", "S.ITEM", "S.QTY" }, Assert.Single(inner).GetDimensions());
            Assert.Equal(1.5m, inner[0]["p.Price"]);
            Assert.Equal(2, left.Length);
            Assert.Equal(new[] { "S.ITEM", "S.QTY" }, left[1].GetDimensions());

            var morePrices = prices.Concat(new[] { Point("{\"Product\":\"Tea\",\"Price\":2}"), Point("{\"Price\":7}") });
            var moreStock = stock.Concat(new[] { Point("{\"Qty\":9}") });
            // A second Tea price yields a second joined row, and points lacking their key join
            // nothing. The left join keeps Milk and the keyless stock point, whose missing p.Price
            // reads as null.
            Assert.Equal(new object[] { 1.5m, 2L }, moreStock.InnerJoin(morePrices, "Item", "Product", "s.", "p.").Select(p => p["p.Price"]));
            Assert.Equal(new object[] { 1.5m, 2L, null, null }, moreStock.LeftJoin(morePrices, "Item", "Product", "s.", "p.").Select(p => p["p.Price"]));
        }

        [Fact]
        public void Dp_Json()
        {
            // Integers load as long, fractions as decimal, GUID-shaped strings as Guid and arrays
            // as lists. A nested object is kept as its JSON text.
            var dp = "{\"N\":3,\"D\":2.5,\"S\":\"x\",\"G\":\"6f9619ff-8b86-d011-b42d-00c04fc964ff\",\"A\":[1,\"y\"],\"O\":{\"k\":1}}".ToDataPoint();

            Assert.Equal(3L, dp["N"]);
            Assert.Equal(2.5m, dp["D"]);
            Assert.Equal("x", dp["S"]);
            Assert.Equal(new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), dp["G"]);
            Assert.Equal(new List<object> { 1L, "y" }, dp["A"]);
            Assert.Equal("{\"k\":1}", dp["O"]);
            Assert.True(dp.Equals(dp.AsJson().ToDataPoint()));
            // Empty text gives no point, and AsJson on a null point returns null.
            Assert.Null("".ToDataPoint());
            Assert.Null(((DataPoint)null).AsJson());
        }

        [Fact]
        public void Dp_Log()
        {
            var lines = new List<string>();
            // The provider is a static setting, so the finally block restores the previous one
            // even if logging throws.
            var previous = Log.LoggerProvider;
            Log.LoggerProvider = t => new ListLogger(lines);
            try
            {
                var log = Log.GetLogger<DataspaceTests>();
                log.CsvInfo(Sales[0]);
                log.CsvInfo(Sales[0], true, new[] { "City", "Missing" });
                log.CsvInfo(Sales.Take(2).ToArray());
            }
            finally
            {
                Log.LoggerProvider = previous;
            }

            // A single point logs only its values, in sorted dimension order. With true and a
            // column list, a header of those names comes first and Missing gives an empty cell. An
            // array logs an upper-cased sorted header and then one line per point.
            Assert.Equal(new[]
            {
                "3,\"Oslo\",\"Tea\"",
                "\"City\",\"Missing\"", "\"Oslo\",",
                "\"AMOUNT\",\"CITY\",\"PRODUCT\"", "3,\"Oslo\",\"Tea\"", "5,\"Bergen\",\"Coffee\""
            }, lines);
        }

        [Fact]
        public void Dp_Model()
        {
            // The key " city " is trimmed and matched without case, and list values compare
            // regardless of order. As a result a and b are equal and hash alike.
            var a = new DataPoint(new[] { new Coordinate(" city ", "Oslo"), new Coordinate("Ids", new List<object> { 1L, 2L }) });
            var b = new DataPoint(new[] { new Coordinate("IDS", new List<object> { 2L, 1L }), new Coordinate("City", "Oslo") });

            Assert.Equal("Oslo", a["CITY"]);
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(a == new DataPoint(new[] { new Coordinate("City", "Oslo") }));
            Assert.False(a == null);
            Assert.True(a == (DataPoint)a.Clone());
            Assert.Equal("CITY: Oslo, IDS: [\"1\",\"2\"]", a.ToString());
            Assert.True(a == a.SerializeToXml().DeserializeFromXml<DataPoint>());

            // Array values compare order-free, but [1,1] still differs from [1,2]. A blank name
            // throws.
            var x = new Coordinate("Ids", new[] { 1, 2 });
            var y = new Coordinate("ids", new[] { 2, 1 });
            Assert.True(x == y);
            Assert.Equal(x.GetHashCode(), y.GetHashCode());
            Assert.True(x != new Coordinate("Ids", new[] { 1, 1 }));
            Assert.Throws<ArgumentNullException>(() => new Coordinate(" ", 1));
        }
    }

    /// <summary>A logger that keeps the formatted messages.</summary>
    public class ListLogger : ILogger
    {
        private readonly List<string> lines;
        public ListLogger(List<string> lines) { this.lines = lines; }
        /// <summary>
        /// Levels other than Info get a one-letter prefix, so the CsvInfo assertions see only Info
        /// lines unprefixed. The exception overload records just the message.
        /// </summary>
        public void Debug(string message, params object[] arguments) => lines.Add("D " + string.Format(message, arguments));
        public void Info(string message, params object[] arguments) => lines.Add(string.Format(message, arguments));
        public void Warning(string message, params object[] arguments) => lines.Add("W " + string.Format(message, arguments));
        public void Error(string message, params object[] arguments) => lines.Add("E " + string.Format(message, arguments));
        public void Error(Exception exception, params object[] arguments) => lines.Add("X " + exception.Message);
    }
}
