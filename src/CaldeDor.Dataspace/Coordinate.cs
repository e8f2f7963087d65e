namespace CaldeDor.Dataspace
{
    using CaldeDor.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public struct Coordinate : IEquatable<Coordinate>
    {
        private string dimension;
        public static readonly Coordinate Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Coordinate" /> struct.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">dimension</exception>
        public Coordinate(string dimension, object value)
            : this()
        {
            if (string.IsNullOrWhiteSpace(dimension))
            {
                throw new ArgumentNullException("dimension", "Dimension cannot be NULL or empty");
            }

            Dimension = dimension;
            Value = value;
        }

        /// <summary>
        /// Gets the dimension.
        /// </summary>
        /// <value>The dimension.</value>
        [DataMember]
        public string Dimension
        {
            get { return dimension;  }
            set { dimension = value.Trim().ToUpper(); }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        [DataMember]
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            string v;
            var arr = Value.AsObjectsCollection();
            if (arr == null)
            {
                v = Convert.ToString(Value);
            }
            else
            {
                v = arr.Select(Convert.ToString).SerializeToJson();
            }
            return string.Format("{0}: {1}", Dimension, v);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(Coordinate other)
        {
            if (!string.Equals(Dimension, other.Dimension))
            {
                return false;
            }

            if (object.Equals(Value, other.Value))
            {
                return true;
            }

            var left = Value.AsObjectsCollection();
            var right = other.Value.AsObjectsCollection();

            return left != null && right != null
                && left.AreEquivalentCollections(right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (GetType() != obj.GetType()) return false;
            return Equals((Coordinate)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int result;
                var values = Value.AsObjectsCollection();
                if (values != null)
                {
                    result = values.Aggregate(0, (current, item) => current ^ (item != null ? item.GetHashCode() : 0));
                }
                else
                {
                    result = Value != null ? Value.GetHashCode() : 0;
                }
                int dimensionHashCode = Dimension != null ? Dimension.GetHashCode() : 0;
                return result ^ dimensionHashCode;
            }
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(Coordinate a, Coordinate b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(Coordinate a, Coordinate b)
        {
            return !(a == b);
        }
    }
}
