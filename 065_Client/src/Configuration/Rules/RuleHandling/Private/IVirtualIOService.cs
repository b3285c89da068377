/*
 * Declares virtual port queries: which ports each device occupies, whether one port is taken, and
 * a port view-model list built from a device's occupied ports.
 */
namespace Client.Configuration.Rules.RuleHandling.Private;

using WindowsClientApi.Common;
using ActionsUI = Client.Configuration.Rules.RuleHandling.UI.Actions;

public interface IVirtualIOService
{
    IReadOnlyList<ActionsUI.VirtualPortViewModel> GetVirtualPortModelList(IReadOnlyList<int> occupiedPortsOnDevice);
    Task<IReadOnlyDictionary<int, IList<int>>> GetOccupiedPortsOnAllDevicesAsync(IdDto idDto, CancellationToken ct);
    bool IsVirtualPortOccupied(int port);
}
