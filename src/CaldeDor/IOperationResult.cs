/*
 * Result contracts that carry a status code and message, and optionally a typed value.
 */
namespace CaldeDor
{
    public interface IOperationResult
    {
        int Status { get; set; }
        string Message { get; set; }
    }
    
    /// <summary>
    /// Adds a typed Value on top of Status and Message.
    /// </summary>
    public interface IOperationResult<T> : IOperationResult
    {
        T Value { get; set; }
    }
}
