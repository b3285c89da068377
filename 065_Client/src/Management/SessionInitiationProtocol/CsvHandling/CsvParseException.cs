/*
 * Exception with no data, which LoadCsvFileViewModel reports as "file is not CSV".
 */
using System;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public class CsvParseException : Exception
    {
        public CsvParseException()
        {
        }
    }
}
