using Lannetor.Component.BFF.Shared.Exceptions;

namespace Lannetor.Component.BFF.Aam.Shortcut.Exceptions;

/// <summary>
/// Exception to be thrown if any exceptions occur in Shortcut Bff
/// </summary>
public class ShortcutBffException : BffException
{
    /// <summary>
    /// Passing the caught exception as inner keeps the original stack trace under the BFF error.
    /// </summary>
    public ShortcutBffException(string message, Exception? inner = null)
        : base(message, inner)
    {
    }
}
