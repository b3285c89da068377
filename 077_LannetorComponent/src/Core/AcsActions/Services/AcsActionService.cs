/*
 * Keeps the remotely registered plugin actions in step with the local targets, announcements and
 * volume controllers. SyncActionsAsync fetches the registered actions once and removes any with
 * this component's id that are not in the supported list. It then runs the target,
 * stop-announcement and volume-controller syncs concurrently, all reading that same fetched list.
 * Each sync builds an action definition from option lists supplied by the target, audio-file or
 * volume-controller services, then adds or updates it depending on whether its id is already in
 * the list. A CoreException from a step is logged and rethrown wrapped in AcsActionException,
 * while a false add/update result is only logged as a warning.
 */
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.VolumeControllers.Services;
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.AcsActions.Exceptions;
using Lannetor.Component.Core.Target.Options;
using Lannetor.Component.Core.VolumeControllers.Options;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Core.AcsActions.Actions;
using Lannetor.Component.Core.AcsActions.Clients;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.VolumeControllers.Dto;

namespace Lannetor.Component.Core.AcsActions.Services
{
    public class AcsActionService : IAcsActionService
    {
        /// <summary>
        /// The option services supply the choice lists embedded in each action definition; the
        /// client talks to the remote action store.
        /// </summary>
        private readonly ITargetOptionsService _targetOptionsService;
        private readonly IAudioFilesService _audioFilesService;
        private readonly IVolumeControllerOptionsService _volumeControllerOptionsService;
        private readonly IAcsActionClient _acsActionClient;
        private readonly ILogger<AcsActionService> _logger;

        public AcsActionService(
            ITargetOptionsService targetOptionsService,
            IAudioFilesService audioFilesService,
            IVolumeControllerOptionsService volumeControllerOptionsService,
            IAcsActionClient acsActionClient,
            ILogger<AcsActionService> logger
        )
        {
            _targetOptionsService = targetOptionsService;
            _audioFilesService = audioFilesService;
            _volumeControllerOptionsService = volumeControllerOptionsService;
            _acsActionClient = acsActionClient;
            _logger = logger;
        }

        /// <summary>
        /// Fetches the registered actions once and shares that snapshot with every sync step, so
        /// the nested syncs skip their own fetch unless the snapshot is empty.
        /// </summary>
        public async Task SyncActionsAsync(CancellationToken ct)
        {
            try
            {
                GetActionsResponseDto response = await _acsActionClient.GetActionsAsync(ct);
                List<AddOrUpdateActionRequestDto> existingActions = response.PluginActions;

                // Awaited before any sync starts, so unsupported entries are removed first; the
                // snapshot list itself is not changed, so removed entries still appear in it.
                await RemoveUnsupportedActionsAsync(existingActions, ct);

                // The three tasks start here and run concurrently; they only read the shared list
                // and never modify it.
                Task syncTargetActionsTask = SyncTargetActionsAsync(existingActions, ct);
                Task syncStopAnnouncementActionTask = SyncStopAnnouncementActionAsync(existingActions, ct);
                Task syncVolumeControllerActionTask = SyncVolumeControllerActionsAsync(existingActions, ct);

                // If several tasks fail, await rethrows only the first exception; the others stay
                // on the combined task.
                await Task.WhenAll(syncTargetActionsTask, syncStopAnnouncementActionTask, syncVolumeControllerActionTask);
            }
            catch (CoreException ex)
            {
                // Only CoreException is wrapped; other exceptions pass through unchanged. Because
                // AcsActionException is itself a CoreException, a failure already wrapped by a
                // nested sync is wrapped again here, e.g. "Could not sync actions." around "Could
                // not sync target actions.".
                _logger.LogError(ex, "Could not sync actions.");
                throw new AcsActionException("Could not sync actions.", ex);
            }
        }
        /// <summary>
        /// Public entry point that also serves as a step of SyncActionsAsync; it runs the
        /// play-announcement and enable/disable syncs in parallel on one snapshot.
        /// </summary>
        public async Task SyncTargetActionsAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            try
            {
                // An empty list means either that no snapshot was supplied or that the remote
                // store had no actions; either way a fresh fetch is made, so an empty store is
                // fetched twice when this is called from SyncActionsAsync.
                if (existingActions.IsEmpty())
                {
                    GetActionsResponseDto response = await _acsActionClient.GetActionsAsync(ct);
                    existingActions = response.PluginActions;
                }

                Task syncPlayAnnouncementActionTask = SyncPlayAnnouncementActionAsync(existingActions, ct);
                Task syncEnableOrDisableTargetActionTask = SyncEnableOrDisableTargetActionAsync(existingActions, ct);

                await Task.WhenAll(syncPlayAnnouncementActionTask, syncEnableOrDisableTargetActionTask);
            }
            catch (CoreException ex)
            {
                _logger.LogError(ex, "Could not sync target actions.");
                throw new AcsActionException("Could not sync target actions.", ex);
            }
        }

        /// <summary>
        /// Standalone overload: passing an empty list forces the private overload to fetch the
        /// current actions itself.
        /// </summary>
        public async Task SyncVolumeControllerActionsAsync(CancellationToken ct)
        {
            await SyncVolumeControllerActionsAsync([], ct);
        }

        /// <summary>
        /// Removes this component's actions one at a time, awaiting each call; a CoreException
        /// stops the loop, so earlier removals stay in effect and later actions remain registered.
        /// </summary>
        public async Task RemoveAllActionsAsync(CancellationToken ct)
        {
            try
            {
                GetActionsResponseDto response = await _acsActionClient.GetActionsAsync(ct);
                // Only actions with component id "telvonex_lannetor" are removed; other plugins' actions
                // are left alone.
                IEnumerable<AddOrUpdateActionRequestDto> supportedActions = response.PluginActions
                    .Where(action => action.ComponentId.Equals("telvonex_lannetor"));

                foreach (AddOrUpdateActionRequestDto action in supportedActions)
                {
                    await _acsActionClient.RemoveActionAsync(new RemoveActionRequestDto
                    {
                        PluginActionId = action.AcsActionId,
                    }, ct);
                }
            }
            catch (CoreException ex)
            {
                _logger.LogError(ex, "Failed to remove all actions");
                throw new AcsActionException("Failed to remove all actions", ex);
            }
        }

        /// <summary>
        /// Same fetch-if-empty rule as SyncTargetActionsAsync, applied to the three
        /// volume-controller actions.
        /// </summary>
        private async Task SyncVolumeControllerActionsAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            try
            {
                if (existingActions.IsEmpty())
                {
                    GetActionsResponseDto response = await _acsActionClient.GetActionsAsync(ct);
                    existingActions = response.PluginActions;
                }

                Task syncMuteVolumeControllerActionTask = SyncMuteVolumeControllerActionAsync(existingActions, ct);
                Task syncSetVolumeControllerActionTask = SyncSetVolumeControllerActionAsync(existingActions, ct);
                Task syncOffsetVolumeControllerActionTask = SyncOffsetVolumeControllerActionAsync(existingActions, ct);

                // The argument order differs from the start order above, which has no effect
                // because all three tasks are already running.
                await Task.WhenAll(syncOffsetVolumeControllerActionTask, syncSetVolumeControllerActionTask, syncMuteVolumeControllerActionTask);
            }
            catch (CoreException ex)
            {
                _logger.LogError(ex, "Failed to sync volume controller actions.");
                throw new AcsActionException("Failed to sync volume controller actions.", ex);
            }
        }

        /// <summary>
        /// The stop action's definition needs no option lists. A false result from the client is
        /// only logged and raises no exception, so the other syncs continue.
        /// </summary>
        private async Task SyncStopAnnouncementActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            AddOrUpdateActionRequestDto action = StopAnnouncementAction.GetStopAnnouncementAction();
            var success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update stop announcement action {Action}", action);
            }
        }

        /// <summary>
        /// Has no catch of its own; a client failure here propagates to SyncActionsAsync, which
        /// then skips all the syncs.
        /// </summary>
        private async Task RemoveUnsupportedActionsAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            IEnumerable<AddOrUpdateActionRequestDto> supportedActions = existingActions
                .Where(action => action.ComponentId.Equals("telvonex_lannetor"));
            // Each matching action whose id is not in the supported list is removed with its own
            // awaited request; matching is by AcsActionId only.
            foreach (AddOrUpdateActionRequestDto action in supportedActions)
            {
                // Check if the action is part of the supported actions
                if (!SupportedActions.SupportedAcsActions.Contains(id => id.Equals(action.AcsActionId)))
                {
                    await _acsActionClient.RemoveActionAsync(new RemoveActionRequestDto
                    {
                        PluginActionId = action.AcsActionId,
                    }, ct);
                }
            }
        }

        /// <summary>
        /// Option lists are rebuilt from the local services on every sync and converted with
        /// ToActionOptionData, so the registered choices reflect what the services return at sync
        /// time.
        /// </summary>
        private List<ActionOptionsDataDto> GetTargetOptions(TargetOptionsConfiguration configuration)
        {
            return _targetOptionsService.GetTargetsOptions(configuration, false).ToActionOptionData();
        }

        private List<ActionOptionsDataDto> GetVolumeControllerOptions(VolumeControllerOptionsConfiguration configuration)
        {
            return _volumeControllerOptionsService.GetVolumeControllerOptions(configuration).ToActionOptionData();
        }

        /// <summary>
        /// Builds one option per announcement from its Id and Name. The list is never empty,
        /// because a single placeholder is added when no announcements exist.
        /// </summary>
        private List<ActionOptionsDataDto> GetAnnouncementOptions()
        {
            List<AudioFileDto> announcements = _audioFilesService.GetAnnouncementsWithPathAndLength();
            List<ActionOptionsDataDto> options = [];
            foreach (AudioFileDto announcement in announcements)
            {
                options.Add(new ActionOptionsDataDto
                {
                    Id = announcement.Id,
                    Names = new LanguageContainer(announcement.Name),
                });
            }
            // In case of empty announcements list
            if (options.IsEmpty())
            {
                // Placeholder id "-1": for example, zero audio files yields exactly one option
                // with this id and a fixed label key.
                options.Add(new ActionOptionsDataDto
                {
                    Id = "-1",
                    Names = new LanguageContainer("NoAnnouncementsInTELVONEXAudioManagerPro")
                });
            }
            return options;
        }

        private async Task SyncPlayAnnouncementActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            // Targets here use IgnoreDestinations, while the enable/disable action uses
            // IgnoreRootZone, so the two actions can offer different target lists.
            List<ActionOptionsDataDto> targetOptions = GetTargetOptions(TargetOptionsConfiguration.IgnoreDestinations);
            List<ActionOptionsDataDto> announcementOptions = GetAnnouncementOptions();
            AddOrUpdateActionRequestDto action = PlayAnnouncementAction.GetPlayAnnouncementAction(targetOptions, announcementOptions);
            bool success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update play announcement action {Action}", action);
            }
        }

        private async Task SyncEnableOrDisableTargetActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            List<ActionOptionsDataDto> options = GetTargetOptions(TargetOptionsConfiguration.IgnoreRootZone);
            AddOrUpdateActionRequestDto action = EnableDisableTargetAction.GetEnableDisableTargetAction(options);
            bool success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update enable/disable action {Action}", action);
            }
        }

        private async Task SyncMuteVolumeControllerActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            // Only mutable controllers are offered for mute; the set and offset actions below use
            // the default configuration.
            List<ActionOptionsDataDto> options = GetVolumeControllerOptions(VolumeControllerOptionsConfiguration.OnlyMutable);
            AddOrUpdateActionRequestDto action = MuteVolumeAction.GetMuteVolumeAction(options);
            bool success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update mute volume action {Action}", action);
            }
        }

        private async Task SyncSetVolumeControllerActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            List<ActionOptionsDataDto> options = GetVolumeControllerOptions(VolumeControllerOptionsConfiguration.Default);
            AddOrUpdateActionRequestDto action = SetVolumeAction.GetSetVolumeAction(options);
            bool success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update set volume action {Action}", action);
            }
        }

        private async Task SyncOffsetVolumeControllerActionAsync(List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            List<ActionOptionsDataDto> options = GetVolumeControllerOptions(VolumeControllerOptionsConfiguration.Default);
            AddOrUpdateActionRequestDto action = OffsetVolumeAction.GetOffsetVolumeAction(options);
            bool success = await AddOrUpdateActionAsync(action, existingActions, ct);
            if (!success)
            {
                _logger.LogWarning("Failed to add or update offset volume action {Action}", action);
            }
        }

        /// <summary>
        /// Chooses between update and add by looking for the same AcsActionId in the snapshot, and
        /// returns the client's bool unchanged; callers treat false as a failure. Because the
        /// snapshot is taken before the sync, an action that was added remotely after the fetch is
        /// still sent as an add.
        /// </summary>
        private async Task<bool> AddOrUpdateActionAsync(AddOrUpdateActionRequestDto action, List<AddOrUpdateActionRequestDto> existingActions, CancellationToken ct)
        {
            // Check if the action already exists
            if (existingActions.Any(a => a.AcsActionId == action.AcsActionId))
            {
                // Update the existing action
                return await _acsActionClient.UpdateActionAsync(action, ct);
            }
            else
            {
                // Add the new action
                return await _acsActionClient.AddActionAsync(action, ct);
            }
        }
    }
}
