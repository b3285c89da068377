using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private;

/// <summary>
/// Wraps the media profile facade. Failures become empty or failed results instead of exceptions,
/// and uploads run inside a progress dialog.
/// </summary>
[SingleInstance]
internal class MediaProfileService : IMediaProfileService
{
    private readonly IMediaProfileFacade mediaProfileFacade;
    private readonly IProgressService progressService;
    private readonly IViewService viewService;

    public MediaProfileService(
        IMediaProfileFacade mediaProfileFacade,
        IProgressService progressService,
        IViewService viewService)
    {
        this.mediaProfileFacade = mediaProfileFacade;
        this.progressService = progressService;
        this.viewService = viewService;
    }

    public event EventHandler OnMediaProfileChanged;

    /// <summary>
    /// Retrieves the configurations for all specified cameras' media profiles from the remote facades.
    /// </summary>
    /// <param name="cameraIds">A collection of camera IDs whose media profile configurations will be retrieved.</param>
    public async Task GetMediaProfileConfigurationsWithRemoteResultsAsync(
        IReadOnlyList<CameraId> cameraIds,
        IResults<MediaProfileConfigurationsDto> reportResult,
        CancellationToken ct)
    {
        // Results stream through reportResult as they arrive. On any non-fatal failure, every
        // requested camera is posted an empty configuration, so each camera gets an entry. A
        // camera already posted before the failure can then receive a second, empty one.
        try
        {
            await this.mediaProfileFacade.GetMediaProfileConfigurationsWithResultsAsync(
                         cameraIds.Select(id => new IdDto(id.ServerId, id.DatabaseId)).ToList(),
                         reportResult,
                         ct);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            foreach (var cameraId in cameraIds)
            {
                // Every profile and capability is null or false, so the converter turns this into
                // a container with no profiles.
                var emptyResponseDto = new MediaProfileConfigurationsDto(
                    cameraId.DatabaseId,
                    cameraName: null,
                    deviceModel: null,
                    microphoneDeviceId: null,
                    speakerDeviceId: null,
                    videoCapabilities: null,
                    audioCapabilities: null,
                    highCameraMediaProfileDto: null,
                    mediumCameraMediaProfileDto: null,
                    lowCameraMediaProfileDto: null,
                    liveViewAudio: false,
                    recordAudio: false,
                    videoAnalytics: null);

                // The constructor takes only the database ID. The server ID is set here so the
                // result matches the right camera across servers.
                emptyResponseDto.ChangeServerId(cameraId.ServerId);
                reportResult.Post(emptyResponseDto);
            }

            Log.Warn($"failed to retrieve media profile configurations: {ex}");
        }
    }

    /// <summary>
    /// Retrieves the media profiles of the specified cameras using facade.
    /// </summary>
    /// <param name="cameraIds">A collection of camera IDs whose media profiles will be retrieved.</param>
    /// <param name="ct">A cancellation token.</param>
    /// <returns>Returns async task with the camera media profiles, or none if the retrieval failed.</returns>
    public async Task<IEnumerable<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(
        IReadOnlyList<CameraId> cameraIds,
        CancellationToken ct)
    {
        // Only CommunicationException is caught here. Other exceptions, including cancellation,
        // reach the caller. An empty sequence means nothing was retrieved.
        try
        {
            return await this.mediaProfileFacade.GetCameraMediaProfilesAsync(
                cameraIds.Select(id => new IdDto(id.ServerId, id.DatabaseId)).ToList(),
                ct);
        }
        catch (CommunicationException ex)
        {
            Log.Warn($"failed to retrieve camera media profiles: {ex}");
            return Enumerable.Empty<CameraMediaProfilesDto>();
        }
    }

    /// <summary>
    /// Update media profile settings using facade.
    /// </summary>
    /// <param name="mediaProfileUpdateDtos">Updated media profiles.</param>
    /// <param name="ct">A cancellation token.</param>
    /// <returns> Returns async task with Ids of updates that failed.</returns>
    public async Task<IEnumerable<UpdateFailedResultDto>> UpdateMediaProfilesAsync(
        IReadOnlyList<MediaProfileUpdateDto> mediaProfileUpdateDtos,
        CancellationToken ct)
    {
        // On communication failure, every requested update is reported as failed, keyed by the
        // camera ID of its first media profile. Each DTO must therefore hold at least one profile.
        try
        {
            var failed = await this.mediaProfileFacade
                .UpdateMediaProfilesAsync(mediaProfileUpdateDtos, useRpc: false, ct);
            OnMediaProfileChanged?.Invoke(this, EventArgs.Empty);
            return failed;
        }
        catch (CommunicationException ex)
        {
            Log.Warn($"failed to update media profiles: {ex}");
            return mediaProfileUpdateDtos.Select(
                profile => new UpdateFailedResultDto(profile.MediaProfiles.First().Value.CameraId));
        }
    }

    /// <summary>
    /// Sends an update request through the <see cref="IMediaProfileFacade"/>, and handles the progress indication.
    /// </summary>
    /// <param name="mediaProfileUpdateDtos">Updated media profiles.</param>
    /// <param name="viewModel">The view model where the call comes from.</param>
    /// <returns>
    /// Returns a task that represents the asynchronous operation. The task result contains a Dto with updates that failed.
    /// </returns>
    public Task<IEnumerable<UpdateFailedResultDto>> UploadMediaProfilesAsync(
        IReadOnlyList<MediaProfileUpdateDto> mediaProfileUpdateDtos,
        IViewModelBase viewModel)
    {
        // The registered error message is what the progress dialog shows if the body throws.
        return this.progressService.ShowProgressWithTelemetryAsync(
            viewModel,
            async (model, ct) =>
            {
                model.Title = Resources.MediaProfiles_Update_Title;
                model.Message = Resources.MediaProfiles_Update;
                model.AddErrorMessage<Exception>(Resources.MediaProfiles_Update_Failed);

                var updateFailedResult = await this.UpdateMediaProfilesAsync(mediaProfileUpdateDtos, ct);

                // Count and Any each enumerate the result. In the fallback case the sequence is
                // lazy, so the failed DTOs are rebuilt on each pass.
                Log.Debug("Number of failed updates: {0}", updateFailedResult.Count());

                // Progress is hidden before the error box is shown. The failed results are still
                // returned to the caller.
                if (updateFailedResult.Any())
                {
                    model.Hide();
                    this.viewService.ShowMessageBoxWithTelemetry(
                        viewModel,
                        Resources.ConfigureMediaProfiles_UpdateMediaProfiles_Failed,
                        Resources.ConfigureMediaProfiles_UpdateMediaProfiles_Failed_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.MediaProfileUpdateFailed);
                }

                return updateFailedResult;
            },
            UserInteractionTelemetryResources.UpdatingMediaProfiles);
    }
}
