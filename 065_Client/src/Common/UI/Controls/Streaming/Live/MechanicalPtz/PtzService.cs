/*
 * Sends pan, tilt, zoom, focus and preset commands for a camera through the PTZ facade and reports
 * the outcome as a bool instead of throwing. Each command method links the shared cancellation
 * source with the caller's token and runs its facade call through the one shared throttler. A
 * higher-priority refusal is logged at info level and other non-fatal failures as warnings; both
 * return false. Timed zooms keep one timer per camera; when a timer elapses, or the service is
 * disposed, a zero-speed zoom is sent to halt the lens. The service subscribes to camera deletions
 * in its constructor and unsubscribes in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.Private;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz
{
    public class PtzService : IPtzService
    {
        /// <summary>
        /// Does the actual camera work: every command method ends in one of its calls, given an
        /// IdDto built by GetCameraId.
        /// </summary>
        private readonly IPtzFacade ptzFacade;
        /// <summary>
        /// Kept so Dispose can unsubscribe from CameraDeleted; no command reads from it.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Linked into every command's token. Deleting any camera cancels it, which cancels all
        /// pending commands on this instance; a new source then serves later commands.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Every command method submits its facade call here with TaskPriority.Normal, so all
        /// commands on this instance pass through this one throttler.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);

        /// <summary>
        /// At most one timer per camera, found through CameraModel equality. Entries are added only
        /// by the timed zoom overload and removed only in Dispose, so a camera's timer is reused
        /// across all of its timed zooms.
        /// </summary>
        private readonly IList<CameraTimer> stopZoomTimers = new List<CameraTimer>();

        public PtzService(IPtzFacade ptzFacade, ICameraCacheService cameraCacheService)
        {
            this.ptzFacade = ptzFacade;
            this.cameraCacheService = cameraCacheService;

            // Until Dispose removes this handler, the cache service holds a reference to this
            // instance through it.
            cameraCacheService.CameraDeleted += OnCameraDeleted;
        }

        /// <summary>
        /// The checks run in order: the camera has an Id, the camera has PTZ capability, and the
        /// user holds the PTZ privilege. The first failing check is logged and returns false. A
        /// null camera fails the first check through the null-conditional instead of throwing.
        /// </summary>
        public bool HasPtzAccess(CameraModel camera)
        {
            if (camera?.Id == null)
            {
                Log.Info("Invalid camera");
                return false;
            }

            if (!camera.Capabilities.HasPtz)
            {
                Log.Info($"{camera} does not have PTZ");
                return false;
            }

            if (!camera.UserPrivileges.HasPtzAccess)
            {
                Log.Info($"User does not have PTZ access to {camera}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieves a list of the presets on the specified camera and sends them to the server.
        /// </summary>
        /// <param name="camera">The specified camera.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task that returns whether the operation succeeded.</returns>
        public async Task<bool> ListPresetsAsync(CameraModel camera, CancellationToken ct)
        {
            // A null camera throws here when Id is read, unlike in HasPtzAccess; every command
            // method starts with this same precondition.
            Parameter.Requires(camera.Id != null);

            try
            {
                // Either the caller's token or the shared source can cancel the call. The linked
                // source is disposed only after the awaited throttled call completes, so its token
                // stays valid for the whole call.
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    CancellationToken cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        // The facade's result is not read: reaching the next line counts as
                        // success, and any exception goes to the catch below.
                        await ptzFacade.ListPresetsAsync(GetCameraId(camera), cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not list presets on {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Sends a goto preset command to the camera.
        /// </summary>
        /// <param name="camera">The camera containing the preset.</param>
        /// <param name="presetName">The name of the preset.</param>
        /// <param name="presetToken">The token associated for the preset.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="includeAuditLog">Whether to include a goto preset entry to the audit log in the server. Defaults to true.</param>
        /// <returns>A task that returns whether the operation succeeded.</returns>
        public async Task<bool> TryGotoPresetAsync(CameraModel camera, string presetName, string presetToken, CancellationToken ct, bool includeAuditLog = true)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    var cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        // presetToken identifies the preset to the facade, while presetName only
                        // appears in the log message below. includeAuditLog is passed through
                        // unchanged.
                        await ptzFacade.TryGotoPresetAsync(GetCameraId(camera), presetToken, cancellationToken, includeAuditLog);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A move on {camera} to {presetName}-{presetToken} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not move {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Moves the camera with the specified direction.
        /// </summary>
        public async Task<bool> TryMoveAsync(CameraModel camera, Direction direction, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    var cancellationToken = linkedCts.Token;
                    // Same linking, throttling and error mapping as TryGotoPresetAsync; only the
                    // facade call and the log texts differ.
                    return await throttler.Run(async () =>
                    {
                        await ptzFacade.TryMoveAsync(GetCameraId(camera), direction, cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A move on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not move {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Centers the camera on the specified coordinates.
        /// </summary>
        public async Task<bool> TryCenterAsync(CameraModel camera, Point point, uint imageWidth, uint imageHeight, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    var cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        // WPF Point coordinates are doubles, and the cast to int truncates toward
                        // zero, so (120.9, -3.7) becomes (120, -3). Convert.ToInt32 throws
                        // OverflowException for a uint above int.MaxValue, and that exception is
                        // thrown inside the throttled lambda.
                        await ptzFacade.TryCenterAsync(GetCameraId(camera), new System.Drawing.Point((int)point.X, (int)point.Y), Convert.ToInt32(imageWidth), Convert.ToInt32(imageHeight), cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A center movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not center {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Zooms to the area centered on centerPoint.
        /// </summary>
        public async Task<bool> TryZoomToAreaAsync(CameraModel camera, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    CancellationToken cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        // Uses the same conversions as TryCenterAsync, with zoomFactor also
                        // converted from uint to int.
                        await ptzFacade.TryZoomToAreaAsync(GetCameraId(camera), new System.Drawing.Point((int)centerPoint.X, (int)centerPoint.Y), Convert.ToInt32(zoomFactor), Convert.ToInt32(imageWidth), Convert.ToInt32(imageHeight), cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A zoom to area movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not perform a zoom to area movement on {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Performs a continuous pan and tilt movement.
        /// </summary>
        public async Task<bool> TryContinuousPanAndTiltAsync(CameraModel camera, int panSpeed, int tiltSpeed, CancellationToken ct)
        {
            // This is the only command method that checks the camera for null before reading Id.
            Parameter.RequiresNotNull(camera);
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    CancellationToken cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        await ptzFacade.TryContinuousPanAndTiltAsync(GetCameraId(camera), panSpeed, tiltSpeed, cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A continuous movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not perform continuous PTZ movement on {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Performs a continuous zoom movement for a limited duration.
        /// </summary>
        public async Task<bool> TryContinuousZoomAsync(CameraModel camera, int speed, double duration, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);
            // duration must be positive; it is passed only to CameraTimer.Start after the zoom has
            // been sent.
            Parameter.Requires(duration > 0);

            // Stopping a reused timer restarts its countdown, so an earlier duration cannot cut
            // short a newer zoom. For example, a zoom with duration 2 followed one unit later by a
            // zoom with duration 5 is stopped 5 units after the second call, not at the first
            // deadline.
            var timer = TryGetExistingTimer(camera);
            if (timer != null)
            {
                timer.Stop();
            }
            else
            {
                timer = new CameraTimer(camera);
                timer.Elapsed += StopContinuousZoom; //continuous zoom should be stopped after a given duration
                stopZoomTimers.Add(timer);
            }

            // The timer starts only after the zoom call returns, and it starts even when that call
            // returned false. The zero-speed stop is therefore still sent when the duration ends.
            var result = await TryContinuousZoomAsync(camera, speed, ct);
            timer.Start(duration);
            return result;
        }

        /// <summary>
        /// Performs a continuous zoom movement.
        /// </summary>
        public async Task<bool> TryContinuousZoomAsync(CameraModel camera, int speed, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            // Speed 0 means stop, so any pending stop timer for this camera is halted, though it
            // stays in the list for reuse. Both StopContinuousZoom and Dispose reach the device
            // through this path, and the zero speed goes to the facade like any other value.
            if (speed == 0)
            {
                TryGetExistingTimer(camera)?.Stop();
            }

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    var cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        await ptzFacade.TryContinuousZoomAsync(GetCameraId(camera), speed, cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A continuous zoom movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not perform continuous PTZ zoom movement on {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Focuses the lens.
        /// </summary>
        public async Task<bool> TryFocusAsync(CameraModel camera, int steps, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    CancellationToken cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        await ptzFacade.TryFocusAsync(GetCameraId(camera), steps, cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A PTZ focus movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not perform focus PTZ movement on {camera}. {ex}");
                return false;
            }
        }

        /// <summary>
        /// Changes autofocus on/off.
        /// </summary>
        public async Task<bool> TryAutofocusAsync(CameraModel camera, OnOff onOff, CancellationToken ct)
        {
            Parameter.Requires(camera.Id != null);

            try
            {
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct))
                {
                    CancellationToken cancellationToken = linkedCts.Token;
                    return await throttler.Run(async () =>
                    {
                        await ptzFacade.TryAutofocusAsync(GetCameraId(camera), onOff, cancellationToken);
                        return true;
                    },
                    TaskPriority.Normal);
                }
            }
            catch (PtzPriorityException)
            {
                Log.Info($"A PTZ focus movement on {camera} was blocked by a PTZ function with higher priority");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not perform PTZ focus movement on {camera}. {ex}");
                return false;
            }
        }

        #region Private Methods

        /// <summary>
        /// The cleanup runs in Dispose(true). SuppressFinalize tells the runtime that no finalizer
        /// needs to run for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work. The deletion handler is removed first, so a
        /// deletion event no longer reaches this instance while the timers are being cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cameraCacheService.CameraDeleted -= OnCameraDeleted;

                // Iterates over a copy because each timer is removed from stopZoomTimers inside
                // the loop; removing entries while enumerating the list itself would throw
                // InvalidOperationException.
                foreach (var timer in stopZoomTimers.ToList())
                {
                    stopZoomTimers.Remove(timer);
                    timer.Stop();
                    // Each camera that had a timed zoom gets a zero-speed zoom with no caller
                    // token, which halts its lens before its timer is discarded. The task is not
                    // awaited; FailOnFaulted is attached to it instead. Because the timer was
                    // already removed, the speed-0 branch finds no timer to stop.
                    TryContinuousZoomAsync(timer.Camera, 0, CancellationToken.None).FailOnFaulted();
                    // Once the handler is detached, the disposed timer can no longer call
                    // StopContinuousZoom.
                    timer.Elapsed -= StopContinuousZoom;
                    timer.Dispose();
                }
            }
        }

        /// <summary>
        /// Elapsed handler for every zoom timer. It sends a zero-speed zoom for the camera carried
        /// in the event args, through the same throttler and shared cancellation source as any
        /// other command. The task is not awaited; FailOnFaulted handles it.
        /// </summary>
        private void StopContinuousZoom(object sender, CameraTimerElapsedEventArgs e)
        {
            TryContinuousZoomAsync(e.Camera, 0, CancellationToken.None).FailOnFaulted();
        }

        /// <summary>
        /// Cancels commands for all cameras, not just the deleted ones. A new source replaces the
        /// cancelled one, so later commands are not affected.
        /// </summary>
        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e) => Interlocked.Exchange(ref cts, new CancellationTokenSource()).Cancel();

        /// <summary>
        /// Builds the facade's identifier from the camera's ServerId and Id. The cast requires
        /// ServerId to hold a Guid value, in addition to the Id that the precondition checks.
        /// </summary>
        private static IdDto GetCameraId(CameraModel camera)
        {
            Parameter.Requires(camera.Id != null);
            return new IdDto((Guid)camera.ServerId, camera.Id.Value);
        }

        /// <summary>
        /// Matching uses CameraModel.Equals, so the result depends on how that type defines
        /// equality. Returns null when the camera has no timer yet.
        /// </summary>
        private CameraTimer TryGetExistingTimer(CameraModel camera)
        {
            return stopZoomTimers.FirstOrDefault(t => t.Camera.Equals(camera));
        }

        #endregion
    }
}
