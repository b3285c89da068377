/*
 * Thrown by Installer when installation fails; Commander maps it to exit code 4.
 */
using System;

namespace SmartSearchCore
{
    public class InstallException : Exception
    {
        public InstallException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
