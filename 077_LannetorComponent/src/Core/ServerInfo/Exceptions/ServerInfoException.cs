/*
 * Exception for server info failures; callers catch it by type so it is not wrapped again.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.ServerInfo.Exceptions;

public class ServerInfoException : CoreException
{
    public ServerInfoException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
