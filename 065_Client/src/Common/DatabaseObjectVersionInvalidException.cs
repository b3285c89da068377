/*
 * Exception thrown by DatabaseModel.UpdateObject when the incoming model's version is lower than
 * the current one.
 */
using System;

namespace Client.Common
{
    public class DatabaseObjectVersionInvalidException : Exception
    {
        public DatabaseObjectVersionInvalidException(string message)
            : base(message)
        {
        }

        public DatabaseObjectVersionInvalidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
