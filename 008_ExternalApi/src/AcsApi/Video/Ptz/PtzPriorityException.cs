/*
 * ApiException subtype for PTZ priority failures, with and without a message.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.AcsApi.Video.Ptz
{
    public class PtzPriorityException : ApiException
    {
        public PtzPriorityException() : base() { }
        public PtzPriorityException(string message) : base(message) { }
    }
}
