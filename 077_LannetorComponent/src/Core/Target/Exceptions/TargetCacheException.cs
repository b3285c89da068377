/*
 * Separate CoreException subtype; the constructor only forwards message and optional cause upward.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Target.Exceptions;

public class TargetCacheException : CoreException
{
    public TargetCacheException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
