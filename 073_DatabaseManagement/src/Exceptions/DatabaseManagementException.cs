/*
 * Exception type carrying a message and, optionally, the exception that caused it.
 */
namespace DatabaseManagement.Exceptions;

public class DatabaseManagementException : Exception
{
    public DatabaseManagementException(string message)
        : base(message)
    {
    }

    public DatabaseManagementException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
