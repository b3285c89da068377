/*
 * Describes a device on a server that can be reached over the web; WebDeviceId is nullable, so a
 * device may have no id.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;
namespace Client.Application.Hyperlink;

public interface IWebSupport
{
    ServerId ServerId { get; }
    int? WebDeviceId { get; }
    string ModelName { get; }
    string WebDisplayName { get; }
    string WebAddress { get; }
    ApiModeDto ApiMode { get; }
}
