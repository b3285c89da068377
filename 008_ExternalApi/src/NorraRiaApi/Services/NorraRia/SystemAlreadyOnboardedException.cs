/*
 * Exception derived from ApiException whose two constructors pass straight through to the base,
 * with or without a message.
 */
using ExternalApi.CommonExceptions;

namespace ExternalApi.NorraRiaApi.Services.NorraRia
{
    public class SystemAlreadyOnboardedException : ApiException
    {
        public SystemAlreadyOnboardedException() : base()
        { }

        public SystemAlreadyOnboardedException(string message) : base(message)
        { }
    }
}
