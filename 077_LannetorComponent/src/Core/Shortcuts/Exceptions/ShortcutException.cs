/*
 * Exception for shortcut failures; the inner exception is optional and defaults to null.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Shortcuts.Exceptions;

public class ShortcutException : CoreException
{
    public ShortcutException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
        
    }
}
