/*
 * ApiException subtype for adding a system that was added already.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect
{
    public class SystemAlreadyAddedException : ApiException
    {
        public SystemAlreadyAddedException() : base() { }
        public SystemAlreadyAddedException(string message) : base(message) { }
    }
}
