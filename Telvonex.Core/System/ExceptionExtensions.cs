using System.Threading;

namespace System
{
    /// <summary>Tells exceptions a handler may swallow from those that must end the process.</summary>
    public static class ExceptionExtensions
    {
        public static bool IsFatal(this Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is AccessViolationException
                || exception is ThreadAbortException
                || exception is AppDomainUnloadedException
                || exception is BadImageFormatException
                || exception is InvalidProgramException;
        }

        public static bool IsNotFatal(this Exception exception)
        {
            return !exception.IsFatal();
        }

        /// <summary>Throws the exception again with its original stack trace.</summary>
        public static void Rethrow(this Exception exception)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
