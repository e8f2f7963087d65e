using System;
using System.Linq;
using CaldeDor.Dataspace;

namespace CaldeDor.Example
{
    /// <summary>
    /// Reads a CSV file into data points, counts them by one dimension, prints each group as JSON
    /// and saves the groups as CSV.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: mono CaldeDor.Example.exe INPUT.csv DIMENSION OUTPUT.csv");
                return 1;
            }

            var groups = DataHelper.ReadCsv(args[0])
                .Group((group, points) => group["COUNT"] = (long)points.Count(), args[1])
                .ToArray();

            foreach (var group in groups)
            {
                Console.WriteLine(group.AsJson());
            }

            groups.SaveCsv(args[2]);
            return 0;
        }
    }
}
