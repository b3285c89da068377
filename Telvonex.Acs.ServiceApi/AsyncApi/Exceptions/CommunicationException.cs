using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Exceptions
{
    public class CommunicationException : AsyncApiException
    {
        public CommunicationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
