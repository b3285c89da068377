using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Data.Database.Exceptions;

/// <summary>
/// An exception that carries a message and an optional inner exception through to CoreException.
/// </summary>
public class DatabaseException(string message, Exception? innerException = null)
    : CoreException(message, innerException);
