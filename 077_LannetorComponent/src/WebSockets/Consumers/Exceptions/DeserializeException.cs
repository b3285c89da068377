/*
 * Signals a deserialization failure; its only constructor demands both a message and the inner
 * exception.
 */
namespace Lannetor.Component.WebSockets.Consumers.Exceptions;

public class DeserializeException : Exception
{
    public DeserializeException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
