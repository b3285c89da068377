/*
 * Wraps the PTZ autotracking facade for camera views: one method streams autotracking events for a
 * device into a caller-supplied callback, and the other sets or clears the tracked object while a
 * progress UI with telemetry is shown. Both methods log and swallow cancellation, communication
 * and non-fatal exceptions instead of rethrowing them. A failed subscription therefore simply
 * ends, and a failed target change reports false.
 */
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using Client.Common.Telemetering;
using Client.Properties;
using System;
using Telvonex.Core;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;
using Telvonex.UI.Telemetry;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Controls.Progress;

namespace Client.Views.Cameras.Modules.PtzAutotracking.Private
{
    internal class PtzAutotrackingService : IPtzAutotrackingService
    {
        private readonly IProgressService progressService;
        private readonly IPtzAutotrackingFacade ptzAutotrackingFacade;

        public PtzAutotrackingService(IPtzAutotrackingFacade ptzAutotrackingFacade, IProgressService progressService)
        {
            this.progressService = progressService;
            this.ptzAutotrackingFacade = ptzAutotrackingFacade;
        }

        /// <summary>
        /// Each event is handed to resultAction through a RemoteResults wrapper. Because every
        /// caught exception is only logged, callers cannot tell a failed subscription from one that
        /// ended normally.
        /// </summary>
        public async Task SubscribeToPtzAutotrackingEventsAsync(IdDto deviceId,
            Action<PtzAutotrackingEventDto> resultAction, CancellationToken ct)
        {
            try
            {
                // Task.Run unwraps the facade's task, so this awaits the whole subscription.
                // Passing ct to Task.Run as well means a token cancelled before start throws
                // OperationCanceledException, which is caught below.
                await Task.Run(() =>
                    ptzAutotrackingFacade.SubscribePtzAutotrackingEventAsync(deviceId, new RemoteResults<PtzAutotrackingEventDto>(resultAction), ct), ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug($"Autotracking operation canceled.");
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Autotracking Communication failed. {e}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get autotracking state. {e}");
            }
        }

        /// <summary>
        /// Returns true only when the facade call finishes without an exception. A null cameraId,
        /// cancellation or any non-fatal failure yields false.
        /// </summary>
        public async Task<bool> TrySetPtzAutotrackingTargetAsync(IViewModelBase owner, IdDto cameraId, int objectId)
        {
            return await progressService.ShowProgressWithTelemetryAsync(owner,
                async (model, ct) =>
                {
                    model.Title = Resources.Autotracking_SetTarget;
                    // The error text is registered before the call and depends on the request:
                    // objectId -1 picks the stop-tracking text, and any other id, such as 7, picks
                    // the start-tracking text.
                    model.AddErrorMessage<Exception>(objectId == -1
                        ? Resources.Autotracking_StopObjectTrackingFailed
                        : Resources.Autotracking_StartObjectTrackingFailed);
                    // This check runs inside the progress lambda after the title is set, so a null
                    // id still passes through the progress service and returns false.
                    if (cameraId == null)
                    {
                        Log.Error($"Failed to set PTZ Autotracking target since camera id is null.");
                        return false;
                    }

                    try
                    {
                        // The generic IdDto is rebuilt as a CameraIdDto from its ServerId and Id,
                        // which is the form the facade takes.
                        await ptzAutotrackingFacade.SetPtzAutotrackingTargetAsync(
                            new CameraIdDto(cameraId.ServerId, cameraId.Id),
                            objectId,
                            ct);
                    }
                    catch (OperationCanceledException)
                    {
                        Log.Debug($"Autotracking operation canceled.");
                        return false;
                    }
                    catch (CommunicationException e)
                    {
                        Log.Warn($"Autotracking Communication failed. {e}");
                        return false;
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed to get Autotracking state for camera {cameraId}.", e);
                        return false;
                    }
                    return true;
                }, UserInteractionTelemetryResources.SetAutotrackingTarget);
        }
    }
}
