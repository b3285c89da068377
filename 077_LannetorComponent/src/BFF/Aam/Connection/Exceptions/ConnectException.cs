/*
 * Signals failed AAM connection operations; as a BffException it reaches BffException handlers.
 */
using Lannetor.Component.BFF.Shared.Exceptions;

namespace Lannetor.Component.BFF.Aam.Connection.Exceptions;

public class ConnectException : BffException
{
    public ConnectException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }
}
