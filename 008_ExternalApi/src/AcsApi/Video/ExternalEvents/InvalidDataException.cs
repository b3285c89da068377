/*
 * ApiException subtype for the external events area, created with or without a message.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.AcsApi.Video.ExternalEvents {
    public class InvalidDataException : ApiException {
        public InvalidDataException() { }
        public InvalidDataException(string message) : base(message) { }
    }
}
