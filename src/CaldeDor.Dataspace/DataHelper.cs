namespace CaldeDor.Dataspace
{
    using System.IO;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using CaldeDor;
    using CaldeDor.Csv;
    using CaldeDor.Diagnostics;
    using CaldeDor.Extensions;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public static class DataHelper
    {
        #region Data Import/Export

        /// <summary>
        /// Read the DataPoints from a csv file.
        /// </summary>
        /// <param name="filename">The name of the file.</param>
        /// <param name="recognizeString">The function that converts string value into primitive value.</param>
        /// <returns>
        /// A list of datapoints.
        /// </returns>
        public static IEnumerable<DataPoint> ReadCsv(string filename, Func<string, object> recognizeString = null)
        {
            // Each enumeration opens the file again, as the stream overload closes it when done.
            var stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            foreach (var dataPoint in ReadCsv(stream, recognizeString))
            {
                yield return dataPoint;
            }
        }

        /// <summary>
        /// Read the DataPoints from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="recognizeString">The function that converts string value into primitive value.</param>
        /// <returns>
        /// A list of datapoints.
        /// </returns>
        public static IEnumerable<DataPoint> ReadCsv(Stream stream, Func<string, object> recognizeString = null)
        {
            if (recognizeString == null)
            {
                recognizeString = RecognizeString;
            }
            using (var csv = new CsvReader<DataPoint>(stream,
                dictionary => new DataPoint(
                    dictionary.Select(c => new Coordinate(c.Key, recognizeString(c.Value))))))
            {
                while (!csv.EndOfStream)
                {
                    yield return csv.ReadNext();
                }
            }
        }

        /// <summary>
        /// Read the DataPoints from a csv file.
        /// </summary>
        /// <param name="filename">The name of the file.</param>
        /// <param name="dimensions">The dimensions found in the file.</param>
        /// <param name="recognizeString">The function that converts string value into primitive value.</param>
        /// <returns>
        /// A list of datapoints.
        /// </returns>
        public static DataPoint[] ReadCsv(string filename, out string[] dimensions, Func<string, object> recognizeString = null)
        {
            if (recognizeString == null)
            {
                recognizeString = RecognizeString;
            }
            using (var csv = new CsvReader<DataPoint>(filename,
               dictionary => new DataPoint(dictionary.Select(c => new Coordinate(c.Key, recognizeString(c.Value))))))
            {
                dimensions = csv.ColumnNames.ToArray();

                return csv.ReadAll().ToArray();
            }
        }

        /// <summary>
        /// The function to recognize string value.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>The recognized value.</returns>
        public static object RecognizeString(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return s;
            }

            List<object> list;
            if (TryRecognizeJsonArray(s, out list))
            {
                return list;
            }

            long l;
            if (long.TryParse(s, out l))
            {
                return l;
            }

            decimal d;
            if (decimal.TryParse(s, out d))
            {
                return d;
            }

            Guid guid;
            if (Guid.TryParse(s, out guid))
            {
                return guid;
            }

            DateTime dateTime;
            if (DateExtensions.TryParseTimestamp(s, out dateTime))
            {
                return dateTime;
            }

            return s;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed. Suppression is OK here.")]
        public static bool TryRecognizeJsonArray(string json, out List<object> list)
        {
            list = null;
            if (string.IsNullOrWhiteSpace(json) || json.First() != '[' || json.Last() != ']')
            {
                return false;
            }

            try
            {
                Func<object, object> convert = value =>
                    value is JArray || value is JObject ? value.SerializeToJson() :
                        value is double ? Convert.ToDecimal(value) :
                        value is string ? RecognizeString(value as string) : value;

                list = json.DeserializeFromJson<List<object>>().Select(convert).ToList();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Slice the points by the specific coordinate.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="coordinates">The coordinates.</param>
        /// <returns>
        /// The sliced data points.
        /// </returns>
        public static IEnumerable<DataPoint> Slice(this IEnumerable<DataPoint> points, params Coordinate[] coordinates)
        {
            return points.Where(x => x.Exam(coordinates)).ToArray();
        }

        /// <summary>
        /// Group the points by dimensions.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="aggregate">The aggregate.</param>
        /// <param name="dimensions">The dimensions.</param>
        /// <returns>
        /// The group by dimensions.
        /// </returns>
        public static IEnumerable<DataPoint> Group(this IEnumerable<DataPoint> points, Action<DataPoint, IEnumerable<DataPoint>> aggregate, params string[] dimensions)
        {
            return points.GroupBy(dp => dp[dimensions], CoordinatesComparer.Default)
                .Select(g => {
                    var ret = new DataPoint(g.Key);
                    aggregate(ret, g);
                    return ret;
                });
        }

        /// <summary>
        /// Gets the dimensions.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>dimensions</returns>
        public static string[] GetDimensions(this IEnumerable<DataPoint> points)
        {
            return points.SelectMany(x => x.GetDimensions())
                .Distinct()
                .OrderBy(x => x)
                .ToArray();
        }

        /// <summary>
        /// Saves to csv.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="dimensions">The dimensions.</param>
        public static void SaveCsv(this IEnumerable<DataPoint> points, string filename, string[] dimensions = null)
        {
            var dps = points.ToArray();

            if (dimensions == null)
            {
                dimensions = GetDimensions(dps);
            }

            using (var csv = new CsvWriter<DataPoint>(
                 x => filename,
                 x => dimensions.Select(d => x[d]).ToArray(),
                 dimensions,
                 false))
            {
                foreach (var dp in dps)
                {
                    csv.Write(dp);
                }
            }
        }
        #endregion

        #region Join Data

        private static CsvConverter csvConverter = new CsvConverter();

        /// <summary>
        /// Inner joins the specified points.
        /// </summary>
        /// <param name="pointsA">The points a.</param>
        /// <param name="pointsB">The points b.</param>
        /// <param name="keyDimensionA">The key dimension a.</param>
        /// <param name="keyDimensionB">The key dimension b.</param>
        /// <param name="prefixA">The prefix A.</param>
        /// <param name="prefixB">The prefix B.</param>
        /// <returns>Values which combined of points.</returns>
        public static IEnumerable<DataPoint> Join(this IEnumerable<DataPoint> pointsA, IEnumerable<DataPoint> pointsB, string keyDimensionA, string keyDimensionB, string prefixA, string prefixB, bool leftJoin)
        {
            // Each point of A meets every point of B with its key; a point without the key meets none.
            var dataA = pointsA.Select(dp => new KeyValuePair<object, DataPoint>(dp[keyDimensionA], dp));
            var dataB = pointsB.ToLookup(dp => dp[keyDimensionB]);
            foreach (var dp in dataA)
            {
                IEnumerable<DataPoint> peerDataPoints;
                object key = dp.Key;
                if (key != null && dataB.Contains(key))
                {
                    peerDataPoints = dataB[key];
                }
                else if(leftJoin)
                {
                    peerDataPoints = new DataPoint[] { null };
                }
                else
                {
                    continue;
                }
                
                var dataPoint = dp.Value;

                foreach (var peerDataPoint in peerDataPoints)
                {
                    var coordinates = new List<Coordinate>();

                    if (peerDataPoint != null)
                    {
                        coordinates.AddRange(peerDataPoint.Coordinates.Select(x => new Coordinate(prefixB + x.Dimension, x.Value)));
                    }
                    coordinates.AddRange(dataPoint.Coordinates.Select(x => new Coordinate(prefixA + x.Dimension, x.Value)));
                    yield return new DataPoint(coordinates);
                }
            }
        }

        public static IEnumerable<DataPoint> InnerJoin(this IEnumerable<DataPoint> pointsA, IEnumerable<DataPoint> pointsB, string keyDimensionA, string keyDimensionB, string prefixA, string prefixB)
        {
            return pointsA.Join(pointsB, keyDimensionA, keyDimensionB, prefixA, prefixB, false);
        }

        public static IEnumerable<DataPoint> LeftJoin(this IEnumerable<DataPoint> pointsA, IEnumerable<DataPoint> pointsB, string keyDimensionA, string keyDimensionB, string prefixA, string prefixB)
        {
            return pointsA.Join(pointsB, keyDimensionA, keyDimensionB, prefixA, prefixB, true);
        }

        #endregion

        #region Json IO

        /// <summary>
        /// Converts to datapoint.
        /// </summary>
        /// <param name="json">The json.</param>
        public static DataPoint ToDataPoint(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            return new DataPoint(ToCoordinates(json));
        }

        public static IEnumerable<Coordinate> ToCoordinates(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            Func<object, object> convert = value =>
            {
                if (value is JObject)
                {
                    return value.SerializeToJson();
                }
                if (value is JArray)
                {
                    return RecognizeString(value.SerializeToJson());
                }
                if (value is double)
                {
                    return Convert.ToDecimal(value);
                }

                var s = value as string;
                if (s != null)
                {
                    return RecognizeString(s);
                }

                return value;
            };

            var dictionary = json.DeserializeFromJson<Dictionary<string, object>>();

            var coordinates = dictionary.Select(pair => new Coordinate(pair.Key, convert(pair.Value)));

            return coordinates.ToArray();
        }

        /// <summary>
        /// Converts to json.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        /// <returns>json string</returns>
        public static string AsJson(this DataPoint dataPoint)
        {
            if (dataPoint == null)
            {
                return null;
            }

            var dictionary = dataPoint.Coordinates.ToDictionary(k => k.Dimension, v => v.Value);

            return JsonConvert.SerializeObject(dictionary);
        }
        #endregion

        #region Log Helper

        /// <summary>
        /// CSVs the info.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="dp">The dp.</param>
        /// <param name="withHeader">if set to <c>true</c> [with header].</param>
        /// <param name="dimensions">The dimensions.</param>
        public static void CsvInfo(this Log log, DataPoint dp, bool withHeader = false, string[] dimensions = null)
        {
            if (dimensions == null)
            {
                dimensions = dp.GetDimensions();
            }
            if (withHeader)
            {
                log.Info("{0}", csvConverter.ToCsvString(dimensions));
            }

            log.Info("{0}", csvConverter.ToCsvString(dimensions.Select(d => dp[d])));
        }

        /// <summary>
        /// CSVs the info.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="datapoints">The datapoints.</param>
        /// <param name="withHeader">if set to <c>true</c> [with header].</param>
        /// <param name="dimensions">The dimensions.</param>
        public static void CsvInfo(this Log log, DataPoint[] datapoints, bool withHeader = true, string[] dimensions = null)
        {
            if (dimensions == null)
            {
                dimensions = GetDimensions(datapoints);
            }
            if (withHeader)
            {
                log.Info("{0}", csvConverter.ToCsvString(dimensions));
            }

            foreach (var dp in datapoints)
            {
                log.Info("{0}", csvConverter.ToCsvString(dimensions.Select(d => dp[d])));
            }
        }

        #endregion
    }
}
