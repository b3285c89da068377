namespace Client.DeviceWeb;

using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

/// <summary>
/// Reloads the tab devices for each given server id.
/// </summary>
public interface IDeviceReloadService
{
    Task ReloadTabDevicesAsync(IList<ServerId> serverIds);
}
