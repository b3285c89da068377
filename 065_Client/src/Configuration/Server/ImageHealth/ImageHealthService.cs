/*
 * Forwards image-health requests for one server's cameras or devices to an injected facade. Each
 * method first checks the token, then builds an id from the server id cast to a Guid plus the
 * camera or device number. The methods handle errors differently: the settings read and the
 * support check turn cancellation and non-fatal errors into null or false, the update logs
 * non-fatal errors and rethrows them, and the ACAP start swallows both.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.VideoSourceHandling.ImageHealth;

namespace Client.Configuration.Server.ImageHealth;

public class ImageHealthService : IImageHealthService
{
    /// <summary>
    /// Shared by all four methods; none of them checks it for null.
    /// </summary>
    private readonly IImageHealthFacade imageHealthFacade;

    public ImageHealthService(IImageHealthFacade imageHealthFacade)
    {
        this.imageHealthFacade = imageHealthFacade;
    }

    public async Task<ImageHealthCameraSettingsDto?> GetCameraSettingsAsync(
        ServerId serverId,
        int cameraId,
        CancellationToken ct)
    {
        try
        {
            // An already-cancelled token throws here, before any facade call, and the catch below
            // turns that into null.
            ct.ThrowIfCancellationRequested();
            return await imageHealthFacade.GetCameraSettingsAsync(
                new CameraIdDto((Guid)serverId, cameraId),
                ct);
        }
        catch (OperationCanceledException)
        {
            // A null result can mean cancellation, a logged failure, or a null from the facade
            // itself.
            return null;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to get image health camera settings for server {serverId}, camera {cameraId}: {ex}");
            return null;
        }
    }

    public async Task UpdateCameraSettingsAsync(
        ServerId serverId,
        int cameraId,
        ImageHealthCameraSettingsDto settings,
        CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            await imageHealthFacade.UpdateCameraSettingsAsync(
                new CameraIdDto((Guid)serverId, cameraId),
                settings,
                ct);
        }
        catch (OperationCanceledException)
        {
            // Task was cancelled, this is expected.
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to update image health camera settings for server {serverId}, camera {cameraId}: {ex}");
            // The bare rethrow keeps the original stack, so callers see update failures, while a
            // cancelled update still completes normally.
            throw;
        }
    }

    public async Task<bool> IsImageHealthSupportedAsync(
        ServerId serverId,
        int cameraId,
        CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            return await imageHealthFacade.IsImageHealthSupportedAsync(
                new CameraIdDto((Guid)serverId, cameraId),
                ct);
        }
        catch (OperationCanceledException)
        {
            // Here false covers cancellation and failures as well as a camera without support.
            return false;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to check image health support for server {serverId}, camera {cameraId}: {ex}");
            return false;
        }
    }

    public async Task StartAcapAsync(ServerId serverId, int deviceId, CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            await imageHealthFacade.StartAcapAsync(
                new IdDto((Guid)serverId, deviceId),
                ct);
        }
        catch (OperationCanceledException)
        {
            // Task was cancelled, this is expected.
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // The error is only logged, so the returned task completes normally.
            Log.Warn($"Failed to start image health ACAP for server {serverId}, device {deviceId}: {ex}");
        }
    }
}
