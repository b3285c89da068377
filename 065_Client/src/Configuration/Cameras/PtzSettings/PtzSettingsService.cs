/*
 * Wraps two sets of PTZ preset operations for a camera, the regular ones through ptzFacade and the
 * digital ones through digitalPtzPresetFacade. Each call builds an IdDto from the camera's
 * ServerId and Id. List and remove calls log non-fatal failures and return null or nothing instead
 * of throwing, while cancellation of a list call is rethrown. Add calls run inside the progress
 * service with telemetry, which shows a titled progress model for the owner and registers an error
 * message for each exception type. Goto logs PTZ, priority, communication and authorization
 * failures instead of passing them on.
 */
using WindowsClientApi.Video.Ptz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Configuration.Cameras.PtzSettings
{
    internal class PtzSettingsService : IPtzSettingsService
    {
        /// <summary>
        /// Used by the regular list, add, remove and goto methods; the digital methods use
        /// digitalPtzPresetFacade instead.
        /// </summary>
        private readonly IPtzFacade ptzFacade;
        private readonly IDigitalPtzPresetFacade digitalPtzPresetFacade;
        private readonly IProgressService progressService;

        public PtzSettingsService(IPtzFacade ptzFacade, IDigitalPtzPresetFacade digitalPtzPresetFacade, IProgressService progressService)
        {
            this.digitalPtzPresetFacade = digitalPtzPresetFacade;
            this.ptzFacade = ptzFacade;
            this.progressService = progressService;
        }

        public async Task<IEnumerable<DigitalPtzPresetDto>> ListDigitalPresetsAsync(CameraModel camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            // Stays null when the facade call fails with a non-fatal exception, so callers must
            // handle a null result rather than expect an empty sequence.
            IEnumerable<DigitalPtzPresetDto> presets = null;
            Log.Info("Listing digital presets for camera with id={0}", camera.Id);
            try
            {
                // camera.Id!.Value throws if Id has no value, and this happens inside the try, so
                // such a failure is logged by the handler below.
                presets = await digitalPtzPresetFacade.ListPresetsAsync(new IdDto((Guid)camera.ServerId, camera.Id!.Value), ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown before the general handler, so callers can tell a
                // cancelled listing from a failed one, which returns null.
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to list digital presets. {0}", ex);
            }
            
            return presets;
        }

        public async Task AddDigitalPresetAsync(CameraModel camera, string presetName, double pan, double tilt, double zoom, IViewModelBase owner)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNullOrWhiteSpace(presetName);

            Log.Info("Adding digital preset for camera with id={0}, preset name={1}", camera.Id, presetName);
            await progressService.ShowProgressWithTelemetryAsync(
                          owner,
                          async (model, ct) =>
                          {
                              model.Title = Resources.Ptz_AddPresetTitle;
                              model.Message = Resources.Ptz_AddingPreset;

                              // PtzException is mapped to the maximum-presets message, and any
                              // other exception falls back to the generic add-failure message.
                              model.AddErrorMessage<PtzException>(Resources.Ptz_FailedToAdd_MaximunPresets);
                              model.AddErrorMessage<Exception>(Resources.Ptz_FailedToAdd);

                              // The token comes from the progress service, not from the caller.
                              await digitalPtzPresetFacade.AddPresetAsync(new IdDto((Guid)camera.ServerId, camera.Id!.Value), presetName, pan, tilt, zoom, ct);
                          },
                          UserInteractionTelemetryResources.AddingPtzPresets);

        }

        public async Task RemoveDigitalPresetsAsync(CameraModel camera, IReadOnlyList<int> presetIds)
        {
            Parameter.RequiresNotNull(camera);
            // An empty list is rejected as a precondition, not treated as a no-op.
            Parameter.Requires(presetIds != null && presetIds.Any());

            Log.Info("Removing digital presets for camera with id={0}", camera.Id);
            try
            {
                // Uses CancellationToken.None, so the removal cannot be cancelled. Failures are
                // logged and swallowed, so the caller gets no signal of success or failure.
                await digitalPtzPresetFacade.RemovePresetsAsync(new IdDto((Guid)camera.ServerId, camera.Id!.Value), presetIds, CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to remove  digital presets for camera with id={0}, {1}", camera.Id, ex);
            }
        }

        public async Task<IEnumerable<PtzPresetDto>> ListPresetsAsync(CameraModel camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            IEnumerable<PtzPresetDto> presets = null;
            Log.Info("Listing presets for camera with id={0}", camera.Id);
            try
            {
                presets = await ptzFacade.TryListPresetsAsync(new IdDto((Guid)camera.ServerId, camera.Id!.Value), ct);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to list presets. {0}", ex);
            }
            // Null when the facade call failed with a non-fatal exception.
            return presets;

        }

        /// <summary>
        /// editPreset is passed straight to TryAddPresetAsync.
        /// </summary>
        public async Task<IReadOnlyList<PtzPresetDto>> AddPresetAsync(CameraModel camera, string presetName, IViewModelBase owner, bool editPreset = false)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNullOrWhiteSpace(presetName);

            Log.Info("Adding preset to camera with id={0}, preset name={1}", camera.Id, presetName);
            // The lambda returns the facade task directly. The awaited result is copied to a list,
            // and a null result stays null because of the ?. operator.
            return (await progressService.ShowProgressWithTelemetryAsync(
                                            owner,
                                            (model, ct) =>
                                            {
                                                model.Title = Resources.Ptz_AddPresetTitle;
                                                model.Message = Resources.Ptz_AddingPreset;

                                                model.AddErrorMessage<PtzException>(Resources.Ptz_FailedToAdd_MaximunPresets);
                                                // PtzPresetEditException gets its own edit-failure
                                                // message, separate from the add messages.
                                                model.AddErrorMessage<PtzPresetEditException>(Resources.Ptz_FailedToEdit);
                                                model.AddErrorMessage<Exception>(Resources.Ptz_FailedToAdd);
                                                return ptzFacade.TryAddPresetAsync(
                                                    new IdDto((Guid)camera.ServerId, camera.Id!.Value),
                                                    presetName, ct, editPreset);
                                            },
                                            UserInteractionTelemetryResources.AddingPtzPresets))?.ToList();
        }

        public async Task<IReadOnlyList<PtzPresetDto>> RemovePresetsAsync(CameraModel camera, IReadOnlyList<PtzPresetDto> presets)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.Requires(presets != null && presets.Any());

            Log.Info("Removing presets from camera with id={0}", camera.Id);
            try
            {
                // ToArray runs inside the try, so errors raised while enumerating the returned
                // sequence are also caught, and the method then returns null.
                return (await ptzFacade.TryRemovePresetsAsync(
                       new IdDto((Guid)camera.ServerId, camera.Id!.Value),
                       presets, CancellationToken.None))
                       .ToArray();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to remove presets from camera with id={0}, {1}", camera.Id, ex);
            }
            return null;
        }

        public async Task GotoPresetAsync(CameraModel camera, PtzPresetDto preset)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(preset);
            // Here a valid Id is stated as a precondition, unlike the other methods, which only
            // unwrap it with the null-forgiving operator.
            Parameter.Requires(camera.Id.HasValue);

            Log.Info($"Goto preset for camera with id={camera.Id}, preset={preset.Name}:{preset.Token}");
            try
            {
                await ptzFacade.TryGotoPresetAsync(
                    new IdDto((Guid)camera.ServerId, camera.Id.Value),
                    preset.Token,
                    CancellationToken.None, true);
            }
            catch(PtzPriorityException)
            {
                // A move blocked by a higher-priority PTZ function is logged at Info, while other
                // PTZ failures are logged at Warn.
                Log.Info(Txt.I($"A preset movement of camera {camera} was blocked by a PTZ function ",
                    $"with higher priority"));
            }
            catch(PtzException ptzEx)
            {
                Log.Warn(ptzEx);
            }
            catch(CommunicationException ex)
            {
                Log.Warn("Failed to goto preset. {0}", ex);
            }
            catch(UnauthorizedAccessException ex)
            {
                // Exception types not listed in these handlers are passed on to the caller.
                Log.Warn("Not allowed to goto preset. {0}", ex);
            }
        }
    }
}
