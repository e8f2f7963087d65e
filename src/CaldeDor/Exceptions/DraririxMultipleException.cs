/*
 * Holds the given sequence of exceptions by reference, without enumerating it. The class does not
 * derive from Exception.
 */
using System;
using System.Collections.Generic;

namespace CaldeDor.Exceptions
{
    public class DraririxMultipleException
    {
        public DraririxMultipleException(IEnumerable<Exception> innerExceptions)
        {
            InnerExceptions = innerExceptions;
        }

        public IEnumerable<Exception> InnerExceptions { get; private set; }
    }
}
