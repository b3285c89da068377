/*
 * Exception for a CSV cell that failed to parse, carrying its row, column and raw content; no
 * message is passed to the base Exception.
 */
using System;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public class CsvCellParseException : Exception
    {
        public CsvCellParseException(int row, int column, string csvCellContent)
        {
            Row = row;
            Column = column;
            CsvCellContent = csvCellContent;
        }

        public int Row { get; }

        public int Column { get; }

        public string CsvCellContent { get; }
    }
}
