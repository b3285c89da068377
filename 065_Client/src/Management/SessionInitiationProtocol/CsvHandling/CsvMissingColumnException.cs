/*
 * Exception that carries the column header which LoadCsvFileViewModel puts into its missing-column
 * message.
 */
using System;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    internal class CsvMissingColumnException : Exception
    {
        public CsvMissingColumnException(string columnHeader)
        {
            this.ColumnHeader = columnHeader;
        }

        public string ColumnHeader { get; }
    }
}
