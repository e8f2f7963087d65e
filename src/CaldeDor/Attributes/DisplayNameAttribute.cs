using System;

namespace CaldeDor.Attributes
{
    /// <summary>
    /// An attribute to hold display names
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Gets the associated name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
