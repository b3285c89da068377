/*
 * Abstract base for this layer's exceptions, carrying a message and an optional inner exception.
 */
using System;

namespace Lannetor.Component.Core.Shared.Exceptions;

public abstract class CoreException : Exception
{
    protected CoreException(string message, Exception? innerException = null) : base(message, innerException) {
    }
}
