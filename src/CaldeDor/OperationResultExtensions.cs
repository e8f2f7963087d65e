/*
 * Chains operations on IOperationResult in a fluent style. Do runs a step and turns exceptions of
 * the listed types into an ExceptionOperationResult. Success continues only from results that are
 * not exceptional, and Error continues only from exceptional ones, so each passes the other kind
 * through untouched. Example: r.Do(load, new[] { typeof(IOException) }).Success(save).Error(log)
 * skips save and runs log when load throws an IOException. When load returns normally, save runs
 * and log is skipped.
 */
using System;
using System.Linq;
using CaldeDor.Extensions;

namespace CaldeDor
{
    public static class OperationResultExtensions
    {
        /// <summary>
        /// Run function that return IOperationResult, exceptions that within expectedExceptions will be caught and return as ExceptionOperationResult
        /// use it with Success() and Error() extension methods for better usability
        /// </summary>
        /// <param name="result">result of previous command</param>
        /// <param name="expectedExceptions">exceptions that could be caught and packed into ExceptionResult</param>
        public static IOperationResult Do(this IOperationResult result, Func<IOperationResult> doFunc, Type[] expectedExceptions = null)
        {
            // The incoming result is only checked for null. On success, the value that doFunc
            // returns replaces it.
            Ensure.Argument.NotNull(result, nameof(result));
            Ensure.Argument.NotNull(doFunc, nameof(doFunc));
            try
            {
                return doFunc();
            }
            catch (Exception e)
            {
                // Types must match exactly, so subclasses of a listed exception are rethrown. A
                // null list rethrows everything.
                if (expectedExceptions != null && expectedExceptions.Any(exception => e.GetType() == exception))
                {
                    // Status is not set here. The result is marked as exceptional only by its
                    // type, and that type is what Success and Error test.
                    return new ExceptionOperationResult { Message = e.Message, Exception = e };
                }
                throw;
            }
        }

        /// <summary>
        /// Run function that doesn't return IOperationResult, exceptions that within expectedExceptions will be caught and return as ExceptionOperationResult
        /// use it with Success() and Error() extension methods for better usability
        /// </summary>
        /// <param name="result">previous operation result</param>
        /// <param name="expectedExceptions">exceptions that could be caught as error result</param>
        public static IOperationResult Do(this IOperationResult result, Action doAction, Type[] expectedExceptions = null)
        {
            Ensure.Argument.NotNull(result, nameof(result));
            Ensure.Argument.NotNull(doAction, nameof(doAction));
            try
            {
                doAction();
                // The action produces no result of its own, so the previous result is passed along
                // unchanged.
                return result;
            }
            catch (Exception e)
            {
                if (expectedExceptions != null && expectedExceptions.Any(exception => e.GetType() == exception))
                {
                    return new ExceptionOperationResult { Message = e.Message, Exception = e };
                }
                throw;
            }
        }

        /// <summary>
        /// Execute successFunc if result of previous operation is not a exceptional result
        /// </summary>
        public static IOperationResult Success(this IOperationResult result, Func<IOperationResult, IOperationResult> successFunc)
        {
            Ensure.Argument.NotNull(result, nameof(result));
            Ensure.Argument.NotNull(successFunc, nameof(successFunc));
            // The check is made against the interface, so any implementation of
            // IExceptionOperationResult stops the chain, not only ExceptionOperationResult.
            if (result is IExceptionOperationResult)
                return result;
            return successFunc(result);
        }

        /// <summary>
        /// Execute errorFunc if result of previous operation is a exceptional result
        /// </summary>
        public static IOperationResult Error(this IOperationResult result, Func<IExceptionOperationResult, IOperationResult> errorFunc)
        {
            Ensure.Argument.NotNull(result, nameof(result));
            Ensure.Argument.NotNull(errorFunc, nameof(errorFunc));
            // The cast serves as the test and also gives errorFunc the typed exceptional result.
            var exceptionResult = result as IExceptionOperationResult;
            if (exceptionResult == null)
                return result;
            return errorFunc(exceptionResult);
        }
    }
}
