namespace CaldeDor.Dataspace
{
    using CaldeDor.Extensions;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    [KnownType(typeof(List<string>))]
    [KnownType(typeof(List<decimal>))]
    [KnownType(typeof(List<Guid>))]
    [KnownType(typeof(List<object>))]
    [KnownType(typeof(List<DateTime>))]
    [KnownType(typeof(List<long>))]
    public class DataPoint : IEquatable<DataPoint>, IEnumerable<Coordinate>, ICloneable
    {
        private static object EmptyStringToNull(object o)
        {
            if (o is string && string.IsNullOrEmpty(o as string))
                return null;

            return o;
        }

        private Dictionary<string, object> internalCollection;
        
        private Dictionary<string, object> InternalCollection
        {
            get
            {
                return this.internalCollection
                    ?? (this.internalCollection = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
            }
        }

        public DataPoint()
        { }

        public DataPoint(IEnumerable<Coordinate> coords)
        {
            foreach (var kvp in coords)
            {
                this[kvp.Dimension] = kvp.Value;
            }
        }

        /// <summary>
        /// Accessing DataPoint index by dimension name
        /// </summary>
        /// <param name="dim">string dimension name</param>
        /// <returns>value of the dimension</returns>
        public object this[string dim]
        {
            get
            {
                object value;
                if (this.InternalCollection.TryGetValue(dim, out value))
                    return value;
                else
                    return null;
            }
            set
            {
                value = DataPoint.EmptyStringToNull(value);
                if (value == null)
                {
                    if (this.InternalCollection.ContainsKey(dim))
                        this.InternalCollection.Remove(dim);
                }
                else
                    this.InternalCollection[dim] = value;
            }
        }

        /// <summary>
        /// Accessing DataPoint coordinates by dimensions sequencial
        /// </summary>
        /// <param name="dims">IEnumerable of strings, which represents dimensions to get values from DataPoint instance</param>
        /// <returns>IEnumerable of Coordinate, which represents values from DataPoint according to given dimension values</returns>
        public IEnumerable<Coordinate> this[IEnumerable<string> dims]
        {
            get
            {
                return from d in dims
                       select new Coordinate(d, this[d]);
            }            
        }

        [DataMember]
        public IEnumerable<Coordinate> Coordinates
        {
            get
            { return from x in InternalCollection select new Coordinate(x.Key, x.Value); }
            set
            {
                InternalCollection.Clear();
                foreach (var c in value)
                    this[c.Dimension] = c.Value;
            }
        }

        public string[] GetDimensions()
        { return (from c in InternalCollection select c.Key.ToUpper()).OrderBy(x => x).ToArray(); }
        
        public override string ToString()
        { return string.Join(", ", Coordinates); }

        /// <summary>
        /// Checks if dimension has a specified value
        /// </summary>
        /// <param name="dim">dimension name</param>
        /// <param name="value">desired value</param>
        /// <returns>true if exam is successfull</returns>
        public bool Exam(string dim, object value)
        {
            // treat empty strings as no value
            value = DataPoint.EmptyStringToNull(value);
            
            // get stored value from data point            
            var originalValue = this[dim];

            // check if values are equal
            if (object.Equals(originalValue, value))
                return true;            
            
            // check if stored original is a collection
            var originalValues = originalValue.AsObjectsCollection();
            
            // check if the desired value is a collection
            var desiredValues = value.AsObjectsCollection();
            
            if (originalValues == null && desiredValues == null)
                return false;
            
            if (originalValues != null && desiredValues != null)
            {
                foreach (var o in desiredValues)
                {
                    if (originalValues.Any(x => object.Equals(x, o)))
                        return true;
                }

                return false;
            }
            
            if (originalValues == null)
            {
                if (desiredValues.Any(x => object.Equals(x, originalValue)))
                    return true;

                return false;
            }
            else
            {
                if (originalValues.Any(x => object.Equals(x, value)))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Checks if every given dimension has at least one desired value
        /// </summary>
        /// <param name="coordinates">desired values grouped by their dimension</param>
        /// <returns>true if exam is successfull</returns>
        public bool Exam(params Coordinate[] coordinates)
        {
            var grps = from x in coordinates
                       group x by x.Dimension;

            var result = true;

            foreach (var grp in grps)
            {
                var check = false;
                foreach (var cr in grp)
                {
                    if (this.Exam(cr.Dimension, cr.Value))
                    {
                        check = true;
                        break;
                    }
                }

                if (!check)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        #region IEnumerable<Coordinate> Members

        public IEnumerator<Coordinate> GetEnumerator()
        {
            return Coordinates.GetEnumerator();
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new DataPoint(Coordinates);
        }

        #endregion

        #region IEquatable<DataPoint> Members

        public bool Equals(DataPoint other)
        {
            if ((object)other == null)
                return false;

            return CoordinatesComparer.Default.Equals(Coordinates, other.Coordinates);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((DataPoint)obj);
        }

        public override int GetHashCode()
        {
            return CoordinatesComparer.Default.GetHashCode(Coordinates);
        }

        #endregion
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        public static bool operator ==(DataPoint a, DataPoint b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.Equals(b);
        }

        public static bool operator !=(DataPoint a, DataPoint b)
        {
            return !(a == b);
        }
    }
}
