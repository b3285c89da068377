/*
 * Core exception raised when the server's language code matches none of the supported cultures.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Language.Exceptions;
public class CultureNotSupportedException : CoreException
{
    public CultureNotSupportedException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
