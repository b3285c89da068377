/*
 * Wraps any installation failure so Commander can map it to ExitCodes.InstallFailure.
 */
using System;

namespace SmartSearchCore.Libs.Install
{
    public class InstallException : Exception
    {
        public InstallException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
