/*
 * Immutable holder implementing IWebSupport. It captures the server, an optional web device id,
 * the model, display name, address and API mode used to open a device web page.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Application.Hyperlink;

public class WebSupport : IWebSupport
{
    public WebSupport(ServerId serverId, int? webDeviceId, string modelName, string webDisplayName, string webAddress, ApiModeDto apiMode)
    {
        ServerId = serverId;
        WebDeviceId = webDeviceId;
        ModelName = modelName;
        WebDisplayName = webDisplayName;
        WebAddress = webAddress;
        ApiMode = apiMode;
    }

    public ServerId ServerId { get; }
    /// <summary>
    /// Stays null when no web device is known; WebHyperlinkCommand then reports that it cannot
    /// execute.
    /// </summary>
    public int? WebDeviceId { get; }
    public string ModelName { get; }
    public string WebDisplayName { get; }
    public string WebAddress { get; }
    public ApiModeDto ApiMode { get; }
}
