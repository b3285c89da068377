/*
 * Device-specific CoreException carrying a message and an optional inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Device.Exceptions;

public class DeviceException : CoreException
{
    public DeviceException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }
}
