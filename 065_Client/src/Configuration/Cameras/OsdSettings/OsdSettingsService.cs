/*
 * Forwards OSD create, delete, list, update and options requests for one camera to the OSD facade.
 * Each method turns the camera model into a server-scoped id, awaits the facade and rethrows every
 * failure unchanged. A cancellation caused by the caller's own token passes through without
 * logging. Other exceptions that pass IsNotFatal are logged as warnings before being rethrown, so
 * callers still decide how to report them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.OsdSettings;

public class OsdSettingsService
{
    private readonly IOnvifOsdFacade onvifOsdFacade;

    public OsdSettingsService(IOnvifOsdFacade onvifOsdFacade)
    {
        this.onvifOsdFacade = onvifOsdFacade;
    }

    public async Task CreateOSDAsync(CameraModel camera, OnvifOsdConfigurationDto osdConfigurationDto, CancellationToken ct)
    {
        try
        {
            await this.onvifOsdFacade.CreateOSDAsync(GetCameraId(camera), osdConfigurationDto, ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Rethrown silently because the caller asked for it. An OperationCanceledException
            // raised while this token is not canceled falls to the next handler and is logged.
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Exceptions rejected by IsNotFatal skip this handler and propagate without this log
            // entry.
            Log.Warn($"Could not create OSD on camera {camera}. {ex}");
            throw;
        }
    }

    public async Task DeleteOSDAsync(CameraModel camera, string osdToken, CancellationToken ct)
    {
        try
        {
            await this.onvifOsdFacade.DeleteOSDAsync(GetCameraId(camera), osdToken, ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Could not delete OSD on camera {camera}. {ex}");
            throw;
        }
    }

    public async Task<IReadOnlyList<OnvifOsdConfigurationDto>> GetOSDsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            return await this.onvifOsdFacade.GetOSDsAsync(GetCameraId(camera), ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Could not retrieve OSDs on camera {camera}. {ex}");
            throw;
        }
    }

    public async Task SetOSDAsync(CameraModel camera, OnvifOsdConfigurationDto osdConfiguration, CancellationToken ct)
    {
        try
        {
            await this.onvifOsdFacade.SetOSDAsync(GetCameraId(camera), osdConfiguration, ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Could not update OSD on camera {camera}. {ex}");
            throw;
        }
    }

    public async Task<OsdOptionsDto> GetOSDOptionsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            return await this.onvifOsdFacade.GetOSDOptionsAsync(GetCameraId(camera), ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Could not retrieve OSD options on camera {camera}. {ex}");
            throw;
        }
    }

    /// <summary>
    /// Builds the id from the camera's server id and camera id. The Requires check guards the
    /// Id.Value read that follows it.
    /// </summary>
    private static WindowsClientApi.Common.IdDto GetCameraId(CameraModel camera)
    {
        Telvonex.Core.Contracts.Parameter.Requires(camera.Id.HasValue);
        return new WindowsClientApi.Common.IdDto(camera.ServerId, camera.Id.Value);
    }
}
