/*
 * Checks the CSV layer from both ends. CsvReader parses a header and quoted cells into rows built
 * by a caller-supplied mapper. CsvWriter sends each item to a file chosen from the item, and
 * either appends to that file or replaces it. CsvConverter turns single values and whole rows into
 * cell text. Each test makes its own files or streams.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CaldeDor.Csv;
using Xunit;

namespace CaldeDor.Tests
{
    public class CsvTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and keeps
        /// number and date text independent of the machine's culture.
        /// </summary>
        public CsvTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private static string[] Row(Dictionary<string, string> d) => new[] { d["A"], d["B"] };

        [Fact]
        public void Csv_Read()
        {
            var file = Path.GetTempFileName();
            // The first data cell is quoted because it holds a comma and doubled quotes, and it
            // should come back as x, "y". The last row ends in an empty cell.
            File.WriteAllText(file, "A,B\n\"x, \"\"y\"\"\",1\nz,\n");

            using (var csv = new CsvReader<string[]>(file, Row))
            {
                Assert.Equal(new[] { "A", "B" }, csv.ColumnNames);
                Assert.Equal(new[] { "x, \"y\"", "1" }, csv.ReadNext());
                // EndOfStream stays false while a row remains and turns true as soon as the last
                // row has been read.
                Assert.False(csv.EndOfStream);
                Assert.Equal(new[] { "z", "" }, csv.ReadNext());
                Assert.True(csv.EndOfStream);
            }

            using (var csv = new CsvReader<string[]>(new MemoryStream(Encoding.UTF8.GetBytes("A,B\n1,2\n3,4\n")), Row))
                Assert.Equal(new[] { "1,2", "3,4" }, csv.ReadAll().Select(r => string.Join(",", r)));
        }

        [Fact]
        public void Csv_Write()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var kept = Path.Combine(dir, "a.csv");
            // a.csv already holds a header and a row. With append set, the writer must add rows
            // under them without repeating the header, while the new b.csv gets the header first.
            File.WriteAllText(kept, "\"Name\",\"N\"\n\"a\",0\n");

            using (var writer = new CsvWriter<Tuple<string, int>>(t => Path.Combine(dir, t.Item1 + ".csv"),
                t => new object[] { t.Item1, t.Item2 }, new[] { "Name", "N" }, true))
            {
                writer.Write(Tuple.Create("a", 1));
                writer.Write(Tuple.Create("b", 2));
                writer.Write(Tuple.Create("a", 3));
            }

            Assert.Equal(new[] { "\"Name\",\"N\"", "\"a\",0", "\"a\",1", "\"a\",3" }, File.ReadAllLines(kept));
            Assert.Equal(new[] { "\"Name\",\"N\"", "\"b\",2" }, File.ReadAllLines(Path.Combine(dir, "b.csv")));

            // With append false, the existing a.csv is replaced, so only the header and the row 7
            // remain.
            using (var writer = new CsvWriter<int>(n => kept, n => new object[] { n }, new[] { "N" }, false))
                writer.Write(7);
            Assert.Equal(new[] { "\"N\"", "7" }, File.ReadAllLines(kept));
        }

        [Fact]
        public void Csv_Cells()
        {
            var c = new CsvConverter();
            var guid = Guid.NewGuid();

            // Null becomes an empty cell. Text, Guid, timestamp and the JSON of lists and
            // dictionaries are quoted with inner quotes doubled, while the decimal stays bare.
            Assert.Equal("", c.ToCsvString((object)null));
            Assert.Equal("\"say \"\"hi\"\"\"", c.ToCsvString("say \"hi\""));
            Assert.Equal("\"" + guid + "\"", c.ToCsvString(guid));
            Assert.Equal("\"2020-01-02T03:04:05.000000Z\"", c.ToCsvString(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc)));
            Assert.Equal("1.5", c.ToCsvString(1.5m));
            Assert.Equal("\"[1,2]\"", c.ToCsvString(new List<int> { 1, 2 }));
            Assert.Equal("\"{\"\"k\"\":1}\"", c.ToCsvString(new Dictionary<string, int> { { "k", 1 } }));
            Assert.Equal(",\"a\",7", c.ToCsvString(new object[] { null, "a", 7 }));
        }

        [Fact]
        public void Cells_TextWithCommaOrQuoteIsQuoted()
        {
            var c = new CsvConverter();
            Assert.Equal("\"1,5\"", c.ToCsvString(new Cell("1,5")));
            Assert.Equal("\"a\"\"b\"", c.ToCsvString(new Cell("a\"b")));
        }

        /// <summary>
        /// The converter has no special case for this type, so it writes the ToString text. Both
        /// texts hold a comma or quote and come out quoted.
        /// </summary>
        private class Cell
        {
            private readonly string text;
            public Cell(string text) { this.text = text; }
            public override string ToString() => text;
        }
    }
}
