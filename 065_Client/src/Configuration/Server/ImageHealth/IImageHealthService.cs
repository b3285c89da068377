/*
 * Reads and writes per-camera image health settings on a server, checks whether a camera supports
 * them, and starts an application on a device.
 */
namespace Client.Configuration.Server.ImageHealth;

using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.VideoSourceHandling.ImageHealth;

public interface IImageHealthService
{
    Task<ImageHealthCameraSettingsDto> GetCameraSettingsAsync(ServerId serverId, int cameraId, CancellationToken ct);
    Task UpdateCameraSettingsAsync(ServerId serverId, int cameraId, ImageHealthCameraSettingsDto settings, CancellationToken ct);
    Task<bool> IsImageHealthSupportedAsync(ServerId serverId, int cameraId, CancellationToken ct);
    /// <summary>
    /// Takes a device id rather than a camera id.
    /// </summary>
    Task StartAcapAsync(ServerId serverId, int deviceId, CancellationToken ct);
}
