namespace Client.Application.ClientCommands;

/// <summary>
/// Interface for the ClientCommandsReceiver.
/// </summary>
public interface IClientCommandsReceiver
{
    /// <summary>
    /// Starts listening for Client Commands.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops listening for Client Commands.
    /// </summary>
    void Stop();
}
