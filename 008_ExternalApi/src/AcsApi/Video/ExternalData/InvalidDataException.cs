/*
 * ApiException subtype for external data, with a parameterless constructor and one taking a
 * message.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.AcsApi.Video.ExternalData
{
    public class InvalidDataException : ApiException
    {
        public InvalidDataException() : base() { }
        public InvalidDataException(string message) : base(message) { }
    }
}
