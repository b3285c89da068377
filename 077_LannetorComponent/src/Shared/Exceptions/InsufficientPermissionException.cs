/*
 * Signals an operation refused for lack of permission, optionally wrapping an inner exception.
 */
using System;

namespace Lannetor.Component.Shared.Exceptions;

public class InsufficientPermissionException : Exception
{
    public InsufficientPermissionException(string message, Exception inner = null)
        : base(message, inner)
    {
    }
}
