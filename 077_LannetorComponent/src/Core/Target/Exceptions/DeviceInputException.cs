/*
 * CoreException subtype passing a message and optional inner exception straight to its base.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Target.Exceptions;

public class DeviceInputException : CoreException
{
    public DeviceInputException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
