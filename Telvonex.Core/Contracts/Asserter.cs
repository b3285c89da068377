using System;
using Telvonex.Core.Logging;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// States what must hold. Requires throws when its condition is false, Fail always throws, FailException
    /// gives the exception for the caller to throw.
    /// </summary>
    public static class Asserter
    {
        public static void Requires(bool condition)
        {
            if (!condition)
                throw FailException("Requirement not met");
        }

        public static void Requires(bool condition, string format, params object[] args)
        {
            if (!condition)
                throw FailException(format, args);
        }

        public static void Fail(string format, params object[] args)
        {
            throw FailException(format, args);
        }

        public static Exception FailException()
        {
            return FailException("Contract failed");
        }

        public static Exception FailException(string format, params object[] args)
        {
            var message = Log.FormatMessage(format, args);
            Log.Error("Contract failed: {0}", message);
            return new ContractException(message);
        }
    }
}
