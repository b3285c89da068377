/*
 * A CoreException subtype that carries a message together with the exception that caused it.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Data.DismissedMessages.Exceptions;

public class DismissedMessageDatabaseException : CoreException
{
    /// <summary>
    /// The only constructor, so every instance is built with both arguments, passed straight to
    /// CoreException.
    /// </summary>
    public DismissedMessageDatabaseException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
