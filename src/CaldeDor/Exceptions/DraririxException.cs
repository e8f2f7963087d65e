/*
 * Base exception type that derives from Exception and passes the message and inner exception
 * through its three constructors.
 */
using System;

namespace CaldeDor.Exceptions
{
    public class DraririxException : Exception
    {

        public DraririxException()
        { }

        public DraririxException(string message) : base(message)
        { }

        public DraririxException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
