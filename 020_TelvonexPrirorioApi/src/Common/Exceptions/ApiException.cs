/*
 * Base exception type from which the communication, concurrency and unauthorized exceptions in
 * this API derive.
 */
namespace Telvonex.PrirorioApi.Common.Exceptions
{
    using System;

    public class ApiException : Exception
    {
        public ApiException()
        {
        }

        public ApiException(string message)
            : base(message)
        {
        }
    }
}
