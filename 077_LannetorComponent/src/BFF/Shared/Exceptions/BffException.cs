/*
 * Abstract base for exceptions that carry a message and a wrapped cause.
 */
namespace Lannetor.Component.BFF.Shared.Exceptions;

public abstract class BffException(string message, Exception innerException) : Exception(message, innerException);
