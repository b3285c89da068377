/*
 * Exception that carries a database file path alongside its message; the path is set once by the
 * constructor and exposed read-only.
 */
using System;

namespace DatabaseMaintenance.Exceptions
{
    public class DatabaseNotFoundException : Exception
    {
        public DatabaseNotFoundException(string message, string dbFilePath) : base (message)
        {
            DbFilePath = dbFilePath;
        }

        public string DbFilePath { get; }
    }
}
