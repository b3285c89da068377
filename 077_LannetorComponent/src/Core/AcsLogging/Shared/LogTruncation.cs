using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsLogging.Shared;

public static class LogTruncation
{
    private const int MaxMessageLength = 1023;

    /// <summary>
    /// Shortens log messages that exceed the maximum length and appends "...".
    /// </summary>
    public static string Truncate(string message, ILogger logger)
    {
        if(message.Length <= MaxMessageLength)
        {
            return message;
        }

        logger.LogWarning("Log message is too long and will be truncated. Original message: {Message}", message);

        // A 1500-character message becomes its first 1020 characters plus "...", 1023 in total. A
        // message of exactly 1023 is returned unchanged.
        return message[..(MaxMessageLength - 3)] + "...";
    }
}
