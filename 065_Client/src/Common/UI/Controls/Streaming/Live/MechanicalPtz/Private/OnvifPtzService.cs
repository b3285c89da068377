/*
 * Wraps ONVIF and generic PTZ facade calls for a camera so that failures are logged and turned
 * into null, false or a plain return instead of exceptions. Most calls go straight to the facades.
 * Focus, autofocus and continuous zoom go through TryPerformPtzActionAsync instead, which runs
 * them one at a time per camera through a PtzCommandHandler created on first use. Handlers are
 * kept in a concurrent dictionary keyed by camera, and are removed and disposed when the camera
 * cache reports a deletion or when Stop runs. Start must be called before deletions are observed.
 */
namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.Private;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.Onvif;
using WindowsClientApi.VideoSourceHandling.Ptz;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using System.Collections.Concurrent;
using Telvonex.Core.Contracts;
using Telvonex.Core.Exceptions;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Video.Ptz;
using static Telvonex.Core.Contracts.Parameter;


[SingleInstance]
internal class OnvifPtzService : IOnvifPtzService
{
    private readonly IOnvifPtzFacade onvifPtzFacade;
    private readonly IPtzFacade ptzFacade;
    private readonly ICameraCacheService cameraCacheService;
    /// <summary>
    /// One handler per camera, created by GetHandler on the first throttled action and removed only
    /// by RemoveHandler; each holds that camera's throttler, cancellation source and timer.
    /// </summary>
    private readonly ConcurrentDictionary<CameraModel, PtzCommandHandler> cameraPtzCommandHandlers = new();

    public OnvifPtzService(IOnvifPtzFacade onvifPtzFacade, IPtzFacade ptzFacade, ICameraCacheService cameraCacheService)
    {
        this.onvifPtzFacade = onvifPtzFacade;
        this.ptzFacade = ptzFacade;
        this.cameraCacheService = cameraCacheService;
    }

    public void Start()
    {
        cameraCacheService.CameraDeleted += OnCameraDeleted;
    }

    /// <summary>
    /// After unsubscribing, no further deletion events reach RemoveHandler; every handler is then
    /// removed and disposed, which cancels its queued or running actions. Removing entries while
    /// enumerating is permitted on a ConcurrentDictionary.
    /// </summary>
    public void Stop()
    {
        cameraCacheService.CameraDeleted -= OnCameraDeleted;

        foreach (var handler in cameraPtzCommandHandlers)
        {
            RemoveHandler(handler.Key);
        }
    }

    /// <summary>
    /// Builds a NodeDto from the camera's current PTZ configuration and its options. Returns null
    /// when the facade returns nothing, when the options or the configuration's node id are
    /// missing, or when a non-fatal exception occurs.
    /// </summary>
    public async Task<NodeDto?> TryGetPtzNodeAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            PtzConfigurationWithOptionsDto? configOptions = await onvifPtzFacade.TryGetConfigurationOptionsAsync(GetCameraId(camera), ct);
            // A null result is returned without a warning, unlike the two missing-part cases
            // below.
            if (configOptions == null)
            {
                return null;
            }

            if (configOptions.PtzConfigurationOptions == null)
            {
                Log.Warn($"Could not get Nodes from {camera}. Missing PTZ configuration options.");
                return null;
            }

            if (configOptions.PtzConfiguration?.NodeId == null)
            {
                Log.Warn($"Could not get Nodes from {camera}. Missing PTZ configuration node id.");
                return null;
            }

            PtzConfigurationDto ptzConfiguration = configOptions.PtzConfiguration;

            // Apply PTZ configuration limits (absolute pan/tilt) to if needed
            // Some cameras does not properly set the absolute pan/tilt limits within the options if they are using
            // original factory range, so we give preference to the configuration limits in these cases
            Space2DDescriptionDto[] effectiveAbsolutePanTiltSpaces = PtzConfigurationRangeConverter.ApplyCurrentPanTiltLimits(configOptions.PtzConfigurationOptions.AbsolutePanTiltPositionSpace, ptzConfiguration);
            Space1DDescriptionDto[] effectiveAbsoluteZoomSpaces = PtzConfigurationRangeConverter.ApplyCurrentZoomLimits(configOptions.PtzConfigurationOptions.AbsoluteZoomPositionSpace, ptzConfiguration);

            // Only the absolute spaces are adjusted; relative, continuous and speed spaces pass
            // through from the options unchanged.
            return new NodeDto(
                ptzConfiguration.NodeId,

                effectiveAbsolutePanTiltSpaces,
                configOptions.PtzConfigurationOptions.RelativePanTiltTranslationSpace,
                configOptions.PtzConfigurationOptions.ContinuousPanTiltVelocitySpace,
                configOptions.PtzConfigurationOptions.PanTiltSpeedSpace,

                effectiveAbsoluteZoomSpaces,
                configOptions.PtzConfigurationOptions.RelativeZoomTranslationSpace,
                configOptions.PtzConfigurationOptions.ContinuousZoomVelocitySpace,
                configOptions.PtzConfigurationOptions.ZoomSpeedSpace);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not get Nodes from {camera}. {e}");
            return null;
        }
    }

    /// <summary>
    /// Not routed through the per-camera throttler, so it can run alongside a queued focus or zoom
    /// action; failures are only logged.
    /// </summary>
    public async Task TryAbsoluteMoveAsync(float posX, float posY, float posZoom, float speedPanTilt, float speedZoom, string coordinateSystem, CameraModel camera, CancellationToken ct)
    {
        try
        {
            OnvifAbsolutePTZMoveDto move = new((Guid)camera.ServerId)
            {
                CoordinateSystem = coordinateSystem,
                PositionX = posX,
                PositionY = posY,
                PositionZoom = posZoom,
                SpeedPanTilt = speedPanTilt,
                SpeedZoom = speedZoom
            };

            await onvifPtzFacade.TryAbsoluteMoveAsync(GetCameraId(camera), move, ct);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not perform Absolute Move on camera {camera}. {e}");
        }
    }

    /// <summary>
    /// Returns the raw configuration and options, without the limit adjustment that
    /// TryGetPtzNodeAsync applies.
    /// </summary>
    public async Task<PtzConfigurationWithOptionsDto?> TryGetConfigurationOptionsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            return await onvifPtzFacade.TryGetConfigurationOptionsAsync(GetCameraId(camera), ct);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not fetch configuration options from {camera}. {e}");
            return null;
        }
    }

    /// <summary>
    /// True means only that the facade call did not throw.
    /// </summary>
    public async Task<bool> TrySendConfigurationAsync(CameraModel camera, PtzConfigurationWithOptionsDto configuration, CancellationToken ct)
    {
        try
        {
            await onvifPtzFacade.TrySetConfigurationAsync(GetCameraId(camera), configuration, ct);
            return true;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not send configuration to {camera}. {e}");
            return false;
        }
    }

    /// <summary>
    /// The lambda logs the failure and rethrows it, so TryPerformPtzActionAsync catches it again,
    /// logs it by exception type and returns false.
    /// </summary>
    public Task<bool> TryFocusAsync(CameraModel camera, float position, float speed, string focusMode, CancellationToken ct)
    {
        return TryPerformPtzActionAsync(camera, async (_, _, token) =>
        {
            try
            {
                await onvifPtzFacade.TryFocusAsync(GetCameraId(camera), position, speed, focusMode, token);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not send focus command to {camera}. {e}");
                throw;
            }

        }, ct);
    }

    public Task<bool> TryAutofocusAsync(CameraModel camera, CancellationToken ct)
    {
        return TryPerformPtzActionAsync(camera, async (_, _, token) =>
        {
            try
            {
                await onvifPtzFacade.TryAutoFocusAsync(GetCameraId(camera), token);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not send focus command to {camera}. {e}");
                throw;
            }

        }, ct);
    }

    /// <summary>
    /// Returns only the MoveOptions20 part, or null if the facade returned nothing or threw.
    /// </summary>
    public async Task<MoveOptions20Dto?> TryGetFocusModesAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            var moveOptions = await onvifPtzFacade.TryGetFocusModesAsync(GetCameraId(camera), ct);
            return moveOptions?.MoveOptions20;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not get Focus Modes from {camera}. {e}");
            return null;
        }
    }

    /// <summary>
    /// Called directly rather than through the throttler, so a stop does not wait behind a pending
    /// focus action for the same camera.
    /// </summary>
    public async Task TryStopFocusAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            await onvifPtzFacade.TryStopFocusAsync(GetCameraId(camera), ct);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not stop focus on {camera}. {e}");
        }
    }


    /// <summary>
    /// Any failure is reported as no preset support.
    /// </summary>
    public async Task<bool> TryGetIfSupportsPtzPresetsAsync(CameraModel camera, CancellationToken ct)
    {
        try
        {
            return await onvifPtzFacade.TryGetIfSupportsPtzPresetsAsync(GetCameraId(camera), ct);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not get Ptz presets on {camera}. {e}");
            return false;
        }
    }

    /// <summary>
    /// Runs an action with a token linked to both the caller's token and the handler's source, so
    /// disposing the handler also cancels the action. Returns true only when the action completes.
    /// Cancellation, PtzException, PtzPriorityException and other non-fatal exceptions all yield
    /// false.
    /// </summary>
    private async Task<bool> TryPerformPtzActionAsync(CameraModel camera, Func<CameraModel, PtzCommandHandler, CancellationToken, Task> action, CancellationToken ct)
    {
        Requires(camera.Id.HasValue);
        PtzCommandHandler handler = GetHandler(camera);

        // NOTE: If the cancellationToken has expired between the time the parent task started
        // and when we get the Linked Token source out here, no action will be performed and no exception raised.
        // Instead we return 'false'.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(handler.Cts.Token, ct);
        CancellationToken linkedCt = linkedCts.Token;
        // The throttler allows a concurrency of one, so actions for the same camera run strictly
        // one after another, while different cameras proceed independently.
        return await handler.Throttler.Run(async () =>
        {
            // Do not invoke the action if the cancellationToken has expired while
            // waiting to enter the throttler. Return false instead.
            if (linkedCt.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                await action(camera, handler, linkedCt);
                return true;
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (PtzException e)
            {
                Log.Warn($"Server could not perform a ptz action on {camera}. {e}");
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A ptz action on {camera} was blocked by another PTZ function with higher priority");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"A ptz action could not be performed on {camera}. {e}");
            }

            // Reached after any caught exception. For example, a focus command that throws
            // PtzPriorityException is logged at info level and reported as false.
            return false;
        }, linkedCt);
    }

    /// <summary>
    /// Handles the handler's timer elapsing by sending a zero-speed zoom with
    /// CancellationToken.None, so no caller token can drop the stop. The returned task is not
    /// awaited; it is passed to CrashOnFaulted.
    /// </summary>
    private void StopContinuousZoom(object? sender, CameraTimerElapsedEventArgs e)
    {
        TryContinuousZoomAsync(e.Camera, 0, CancellationToken.None).CrashOnFaulted();
    }

    private Task<bool> TryContinuousZoomAsync(CameraModel camera, int speed, CancellationToken ct)
    {
        return TryPerformPtzActionAsync(camera, async (_, handler, token) =>
        {
            // A speed of zero means stop, so the timer that would otherwise send the stop is
            // halted first.
            if (speed == 0)
            {
                handler.Timer?.Stop();
            }

            try
            {
                await ptzFacade.TryContinuousZoomAsync(GetCameraId(camera), speed, token);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not send zoom command to {camera}. {e}");
                throw;
            }

        }, ct);
    }

    private void OnCameraDeleted(object? sender, CamerasDeletedEventArgs e)
    {
        foreach (CameraModel model in e.Cameras)
        {
            RemoveHandler(model);
        }
    }

    /// <summary>
    /// Combines the camera's server id with its camera id; Requires rejects a camera without an Id
    /// before Value is read.
    /// </summary>
    private static IdDto GetCameraId(CameraModel camera)
    {
        Requires(camera.Id.HasValue);
        return new IdDto((Guid)camera.ServerId, camera.Id.Value);
    }

    /// <summary>
    /// GetOrAdd creates the handler for a camera on first use and returns the existing one
    /// afterwards.
    /// </summary>
    private PtzCommandHandler GetHandler(CameraModel camera)
    {
        return cameraPtzCommandHandlers.GetOrAdd(camera, CreateHandler);
    }

    private PtzCommandHandler CreateHandler(CameraModel camera)
    {
        var handler = new PtzCommandHandler(camera);
        // Lets the timer's elapsed event stop continuous zoom; RemoveHandler unsubscribes before
        // disposing.
        handler.Timer.Elapsed += StopContinuousZoom;
        return handler;
    }

    /// <summary>
    /// Only a handler that was actually removed is unsubscribed and disposed, so calling this for
    /// an unknown or already removed camera does nothing.
    /// </summary>
    private void RemoveHandler(CameraModel cameraModel)
    {
        if (cameraPtzCommandHandlers.TryRemove(cameraModel, out var handler))
        {
            handler.Timer.Elapsed -= StopContinuousZoom;
            handler.Dispose();
        }
    }
}
