/*
 * Signals a failed call to the service executable. Commander maps it to exit code 3, and the
 * installer and uninstaller only log it while removing the service.
 */
using System;

namespace SmartSearchCore
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }

        public ServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
