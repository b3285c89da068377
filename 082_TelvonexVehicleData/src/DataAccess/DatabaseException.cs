namespace Telvonex.Vehicle.Data.DataAccess;

/// <summary>
/// The exception that is thrown when the database failed executing a query
/// </summary>
public class DatabaseException : Exception
{
    /// <summary>
    /// Creates a new instance of the <see cref="DatabaseException"/> class.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="exception">The <see cref="Exception"/> instance that caused the current exception.</param>
    public DatabaseException(string message, Exception exception) : base(message, exception)
    {
    }
}
