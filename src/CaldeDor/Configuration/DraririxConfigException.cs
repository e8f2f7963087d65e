/*
 * Subclass of DraririxException that adds no members and forwards the three usual constructors to
 * its base.
 */
using System;
using CaldeDor.Exceptions;

namespace CaldeDor.Configuration
{
    public class DraririxConfigException : DraririxException
    {
        public DraririxConfigException()
        { }

        public DraririxConfigException(string message) : base(message)
        { }

        public DraririxConfigException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
