using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeDor.Dataspace;
using Xunit;

namespace CaldeDor.Tests
{
    public class DataspaceTests
    {
        [Fact]
        public void Dp_Csv()
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            File.WriteAllText(input,
                "Name,Count,Price,Id,When,Tags,Empty\n" +
                "\"Smith, \"\"J\"\"\",3,2.5,6f9619ff-8b86-d011-b42d-00c04fc964ff,2020-01-02T03:04:05.000000Z,\"[1,\"\"a\"\"]\",\n");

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

            points.SaveCsv(output);
            Assert.True(points.SequenceEqual(DataHelper.ReadCsv(output)));
            using (var stream = File.OpenRead(output))
                Assert.True(points.SequenceEqual(DataHelper.ReadCsv(stream)));
        }
    }
}
