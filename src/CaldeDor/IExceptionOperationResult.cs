/*
 * Operation result that also carries the exception that was raised.
 */
namespace CaldeDor
{
    public interface IExceptionOperationResult:IOperationResult
    {
        System.Exception Exception { get; set; }
    }
}
