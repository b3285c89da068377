/*
 * Switches the client for a server with a different protocol version, given a switch target and a
 * path to the previous servers file, and returns a result code; the call can be cancelled.
 */
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public interface IClientSwitcher
    {
        Task<ClientSwitchResultCode> SwitchClientAsync(ClientSwitchTarget clientSwitchTarget, ServerData serverWithAnotherProtocolVersion, string previousServersFilePath, CancellationToken ct);
    }
}
