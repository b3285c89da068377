/*
 * Marks a ServerInfoException raised because the remote public API is switched off.
 */
using System;

namespace Lannetor.Component.Core.ServerInfo.Exceptions;

public class AamApiAccessException : ServerInfoException
{
    public AamApiAccessException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
