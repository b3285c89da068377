/*
 * CoreException for dismissed-message errors, carrying a message and an optional inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.DismissedMessages.Exceptions;

public class DismissedMessageException : CoreException
{
    public DismissedMessageException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }
}
