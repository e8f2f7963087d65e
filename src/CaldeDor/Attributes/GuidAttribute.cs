using System;

namespace CaldeDor.Attributes
{
    /// <summary>
    /// An attribute to hold a guid
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class GuidAttribute : Attribute
    {
        /// <summary>
        /// Gets the guid.
        /// </summary>
        /// <value>The guid.</value>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GuidAttribute"/> class.
        /// </summary>
        /// <param name="guid">The guid.</param>
        public GuidAttribute(string guid)
        {
            Guid = new Guid(guid);
        }
    }
}
