/*
 * Obsolete abstract base for operation results, serialized as a data contract with a status code
 * and a message. Try runs a delegate and returns its result. It turns only exceptions of the
 * listed types into a result built by the subclass's GetOperationResult, and every other exception
 * propagates.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeDor
{
    [DataContract(Namespace = "ws.service.example")]
    [Obsolete("Use OperationResult and extensions Do(), Success(), Error()")]
    public abstract class OperationResultBase : IOperationResult
    {
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Check function parameter for doing some business
        /// </summary>
        /// <param name="func">business need to apply</param>
        /// <param name="expectedExceptions">
        /// expected exceptions that need to be returned as operation error, 
        /// all other exceptions will be thrown out and force to terminate process flow
        /// </param>
        public virtual IOperationResult Try(Func<IOperationResult> func, Type[] expectedExceptions = null)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                // With no list, every exception is rethrown. The bare throw keeps the original
                // stack trace.
                if (expectedExceptions == null)
                    throw;
                // Types are compared exactly, so listing IOException does not catch a
                // FileNotFoundException, which derives from it.
                if (expectedExceptions.Any(exception => e.GetType() == exception))
                {
                    return GetOperationResult(e);
                }
                throw;
            }
        }

        /// <summary>
        /// To return Operation result when error
        /// </summary>
        protected abstract IOperationResult GetOperationResult(Exception exception);
    }
}
