/*
 * Defines the database exception types and maps provider exceptions onto them.
 * DbExceptionConverter first checks for a PostgreSQL server error and picks a subtype from its
 * SQLSTATE code. Next it checks for a connection closed during a write, which it recognises by the
 * text of an inner IOException. Anything else becomes a plain DatabaseException with the message
 * "Failure". Each mapped exception keeps the original as its inner exception, so callers can catch
 * a specific subtype or the DatabaseException base and still reach the provider details.
 */
using System;
using System.Data.Common;
using System.IO;

namespace DatabaseManagement.Exceptions
{
    /// <summary>
    /// Derives directly from Exception, not DatabaseException, so a catch for DatabaseException
    /// does not catch it.
    /// </summary>
    public class ClusterSynchronizationException : Exception
    {
        public ClusterSynchronizationException(string message) : base(message)
        {
        }

        public ClusterSynchronizationException(string message, Exception innerException) : 
            base(message, innerException)
        {
        }
    }

    public class ConnectionForciblyClosedException : DatabaseException
    {
        public ConnectionForciblyClosedException(string message): base(message)
        {
        }

        public ConnectionForciblyClosedException(string message, Exception innerException): 
            base(message, innerException)
        {
        }
    }

    public class DatabaseDoesNotExistException : DatabaseException
    {
        public DatabaseDoesNotExistException(string message, Exception innerException): base(message, innerException)
        {
        }
    }

    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message)
        {
        }

        public DatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly.
    /// </summary>
    static class DbExceptionConverter
    {
        public static DatabaseException ConvertException(DbException exception)
        {
            // The PostgreSQL check comes first. A PostgresException whose code is not matched goes
            // straight to the default exception and is never tested for the forcibly-closed case.
            if (exception is Npgsql.PostgresException postgreSqlException)
            {
                return ConvertException(postgreSqlException);
            }

            if (IsConnectionForciblyClosedException(exception))
            {
                return new ConnectionForciblyClosedException("Connection forcibly closed", exception);
            }

            return CreateDefaultException(exception);
        }

        private static DatabaseException ConvertException(Npgsql.PostgresException exception)
        {
            switch (exception.SqlState)
            {
                // 3D000 is the PostgreSQL code for an unknown database name.
                case "3D000":
                    return new DatabaseDoesNotExistException("Database does not exist", exception);
                // 55000 is the PostgreSQL code for an object not in a prerequisite state.
                case "55000":
                    return new ObjectNotInPrerequisiteStateException("Object not in prerequisite state", exception);
                default:
                    return CreateDefaultException(exception);
            }
        }

        private static bool IsConnectionForciblyClosedException(DbException exception)
        {
            // The whole message must match exactly. Any other wording, including the same text in
            // another language, falls through to the generic exception.
            return exception.InnerException is IOException ioException &&
                   ioException.Message == "Unable to write data to the transport connection: " +
                       "An existing connection was forcibly closed by the remote host.";
        }

        /// <summary>
        /// Takes Exception rather than DbException so both converter paths can share it.
        /// </summary>
        private static DatabaseException CreateDefaultException(Exception innerException)
        {
            return new DatabaseException("Failure", innerException);
        }
    }

    public class InvalidParameterValueException : DatabaseException
    {
        public InvalidParameterValueException(string message): base(message)
        {
        }

        public InvalidParameterValueException(string message, Exception innerException): 
            base(message, innerException)
        {
        }
    }

    public class ObjectNotInPrerequisiteStateException : DatabaseException
    {
        public ObjectNotInPrerequisiteStateException(string message): base(message)
        {
        }

        public ObjectNotInPrerequisiteStateException(string message, Exception innerException): 
            base(message, innerException)
        {
        }
    }
}
