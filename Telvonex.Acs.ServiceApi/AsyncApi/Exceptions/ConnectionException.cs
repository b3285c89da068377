using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Exceptions
{
    public class ConnectionException : AsyncApiException
    {
        public ConnectionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
