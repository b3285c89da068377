/*
 * Exception raised for zone-tree errors, such as a missing root zone node.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Zone.Exceptions;

public class ZoneException : CoreException
{
    public ZoneException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
