/*
 * Defines the serializable result types: a status code with an optional message, a generic variant
 * that also carries a value, and a variant that holds the exception behind a failure. Status 0
 * counts as success.
 */
using System.Runtime.Serialization;
using CaldeDor.Extensions;

namespace CaldeDor
{
    [DataContract(Namespace = "ws.service.example")]
    public class OperationResult : IOperationResult
    {
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Computed from Status and left out of the data contract, so it is never serialized.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool IsSuccess => Status == GlobalConstants.Success;

        public override string ToString()
        {
            // Example: Status 3 with Message "Timeout" gives "#3 : Timeout". A message that fails
            // IsNotNullOrTrimEmpty gives just "#3".
            return "#" + Status + (Message.IsNotNullOrTrimEmpty() ? " : " + Message : "");
        }
    }

    /// <summary>
    /// The {0} placeholder takes the data contract name of T, so each closed generic type gets its
    /// own contract name.
    /// </summary>
    [DataContract(Name = "OperationResultOf{0}", Namespace = "ws.service.example")]
    public class OperationResult<T> : OperationResult, IOperationResult<T>
    {
        [DataMember]
        public T Value { get; set; }
    }

    [DataContract(Namespace = "ws.service.example")]
    public class ExceptionOperationResult : OperationResult, IExceptionOperationResult
    {
        [DataMember]
        public System.Exception Exception { get; set; }

        public ExceptionOperationResult() { }

        public ExceptionOperationResult(int status, System.Exception exception)
        {
            Status = status;
            Exception = exception;
            // A null exception leaves Message empty instead of throwing.
            Message = exception != null ? exception.Message : "";
        }
    }
}
