using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AudioSessions.Exceptions;

/// <summary>
/// Derives from CoreException, so catch blocks for CoreException, such as InitializeAsync's, also
/// catch it.
/// </summary>
public class AudioSessionException : CoreException
{
    /// <summary>
    /// Initializes AudioSessionException with optional inner exception.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public AudioSessionException(string message, Exception? innerException = null)
        : base(message, innerException)
    { }
}
