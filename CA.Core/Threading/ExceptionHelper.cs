using System;
using System.Reflection;

namespace CA.Core.Threading
{
    public static class ExceptionHelper
    {
        private static readonly MethodInfo InternalPreserveStackTrace =
            typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Keeps the exception's stack trace when it is thrown again (throw ExceptionHelper.PreserveStackTrace(e)),
        /// where the runtime offers that; returns the same exception.
        /// </summary>
        public static Exception PreserveStackTrace(Exception exception)
        {
            InternalPreserveStackTrace?.Invoke(exception, null);
            return exception;
        }
    }
}
