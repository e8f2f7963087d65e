namespace CaldeDor.Dataspace
{
    using CaldeDor.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CoordinatesComparer : EqualityComparer<IEnumerable<Coordinate>>
    {
        private static readonly CoordinatesComparer defaultComparer = new CoordinatesComparer();

        /// <summary>
        /// Gets default comparer.
        /// </summary>
        /// <value>
        /// The default comparer.
        /// </value>
        public static new CoordinatesComparer Default
        {
            get { return defaultComparer; }
        }

        /// <summary>
        /// When overridden in a derived class, determines whether two objects of type T are equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        public override bool Equals(IEnumerable<Coordinate> x, IEnumerable<Coordinate> y)
        {
            return x.OrderBy(c => c.Dimension).SequenceEqual(y.OrderBy(c => c.Dimension));
        }

        /// <summary>
        /// When overridden in a derived class, serves as a hash function for a particular type.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which to get a hash code.</param>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        public override int GetHashCode(IEnumerable<Coordinate> obj)
        {
            return obj == null ? 0 :
                   obj.OrderBy(c => c.Dimension).Aggregate(0, (current, o) => current ^ o.GetHashCode());
        }
    }
}
