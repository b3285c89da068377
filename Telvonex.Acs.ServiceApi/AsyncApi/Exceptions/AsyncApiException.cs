using System;
using Telvonex.Acs.ServiceApi.Exceptions;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Exceptions
{
    public class AsyncApiException : ServiceApiException
    {
        public AsyncApiException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
