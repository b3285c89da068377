/*
 * CoreException subtype whose constructor hands its message and optional inner exception to the
 * base.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Target.Exceptions;

public class TargetServiceException : CoreException
{
    public TargetServiceException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
