/*
 * Error type for streaming profiles; StreamingProfilesClient wraps each failed request in it with
 * the cause as inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.StreamingProfiles.Exceptions;

public class StreamingProfilesException : CoreException
{
    public StreamingProfilesException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
}
