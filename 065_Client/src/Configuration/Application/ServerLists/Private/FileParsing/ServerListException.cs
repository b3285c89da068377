/*
 * Exception for server list import and export failures; Type tells callers which cause occurred,
 * and InnerException is null for validation failures.
 */
namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal class ServerListException : Exception
{
    public ServerListException(string message, Exception innerException, ServerListExceptionType type)
        : base(message, innerException)
    {
        Type = type;
    }

    public ServerListExceptionType Type { get; private set; }
}
