/*
 * Destination-specific CoreException carrying a message and an optional inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Destination.Exceptions;

public class DestinationException : CoreException
{
    public DestinationException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }
}
