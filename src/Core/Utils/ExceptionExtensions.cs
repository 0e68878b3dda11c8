using System;

namespace Telerik.JustCode.Utils
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True when the exception or any exception that caused it is an OutOfMemoryException.
        /// </summary>
        public static bool IsCausedByOutOfMemoryException(this Exception exception)
        {
            OutOfMemoryException cause;
            return exception.TryGetCausingExceptionOfType(out cause);
        }

        /// <summary>
        /// True when the exception or any exception that caused it is a T.
        /// </summary>
        public static bool IsCausedBy<T>(this Exception exception) where T : Exception
        {
            T cause;
            return exception.TryGetCausingExceptionOfType(out cause);
        }

        /// <summary>
        /// Walks the exception and its inner exceptions and returns the first one of type T.
        /// </summary>
        public static bool TryGetCausingExceptionOfType<T>(this Exception exception, out T cause) where T : Exception
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                cause = current as T;
                if (cause != null)
                {
                    return true;
                }
            }

            cause = null;
            return false;
        }

        public static uint GetHResult(this Exception exception)
        {
            return unchecked((uint)exception.HResult);
        }
    }
}
