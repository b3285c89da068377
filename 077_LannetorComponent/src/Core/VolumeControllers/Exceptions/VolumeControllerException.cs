/*
 * A CoreException subtype for volume controller failures, optionally carrying the causing
 * exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.VolumeControllers.Exceptions;

public class VolumeControllerException : CoreException
{
    public VolumeControllerException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
