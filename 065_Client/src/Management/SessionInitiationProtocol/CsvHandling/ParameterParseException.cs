/*
 * Exception for a cell value that no parser accepted; it keeps the raw text exactly as given.
 */
using System;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public class ParameterParseException : Exception
    {
        public ParameterParseException(string valueString)
        {
            ValueString = valueString;
        }

        public string ValueString { get; }
    }
}
