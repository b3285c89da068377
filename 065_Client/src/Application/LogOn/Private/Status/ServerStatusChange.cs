/*
 * Holds one server status change, the server's address and port, its new status and the status
 * code it had before; the values are set only through the constructor.
 */
namespace Client.Application.LogOn.Private.Status;

public class ServerStatusChange
{
    public ServerStatusChange(
        ServerAddressAndPort addressAndPort,
        ServerStatus status,
        ServerStatusCode previousStatusCode)
    {
        AddressAndPort = addressAndPort;
        Status = status;
        PreviousStatusCode = previousStatusCode;
    }

    public ServerAddressAndPort AddressAndPort { get; private set; }

    public ServerStatus Status { get; private set; }

    /// <summary>
    /// Kept apart from Status so consumers can compare the old code with Status.StatusCode to spot
    /// a transition.
    /// </summary>
    public ServerStatusCode PreviousStatusCode { get; private set; }
}
