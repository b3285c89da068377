using System;

namespace Telvonex.Remoting.Client
{
    /// <summary>
    /// Exceptions a server fault may be rebuilt as on the client. Each entry is a factory taking
    /// the fault's message; the type it builds is the type it stands for.
    /// </summary>
    public interface IClientExceptionWhitelist
    {
        void AddWhitelistedException(Func<string, Exception> factory);

        /// <summary>
        /// Builds the exception for a fault of the given type, or returns null when that type is not listed.
        /// </summary>
        Exception TryCreate(string exceptionTypeName, string message);
    }
}
