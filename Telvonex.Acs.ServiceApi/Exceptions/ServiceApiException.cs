using System;

namespace Telvonex.Acs.ServiceApi.Exceptions
{
    public class ServiceApiException : Exception
    {
        public ServiceApiException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
