/*
 * An ApiException subtype with the same two constructors, so any handler catching ApiException
 * also catches it.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.AcsApi.VideoSourceHandling.Ptz
{
    public class PtzPriorityException : ApiException
    {
        public PtzPriorityException() : base()
        {
        }

        public PtzPriorityException(string message) : base(message)
        {
        }
    }
}
