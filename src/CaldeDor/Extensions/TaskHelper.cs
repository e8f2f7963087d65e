/*
 * Offers one shared, already finished Task and a synchronous wait for a task's result.
 */
using System.Threading.Tasks;

namespace CaldeDor.Extensions
{
    public static class TaskHelper
    {
        public static readonly Task CompletedTask = Task.FromResult(false);

        public static TResult Await<TResult>(this Task<TResult> operation)
        {
            // Blocks the calling thread until the task finishes. A faulted task surfaces here as
            // an AggregateException.
            return operation.Result;
        }
    }
}
