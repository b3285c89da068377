using Telvonex.UI.Mvvm;
using Client.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles
{
    /// <summary>
    /// Reads, updates and uploads camera media profiles, returning the profiles that could not be
    /// updated.
    /// </summary>
    public interface IMediaProfileService
    {
        /// <summary>
        /// Retrieves the media profile configurations for the cameras.
        /// </summary>
        /// <param name="cameraIds">The ids of the cameras.</param>
        /// <param name="reportResult">Used for reporting remote results.</param>
        /// <param name="ct">The cancellation token.</param>
        Task GetMediaProfileConfigurationsWithRemoteResultsAsync(IReadOnlyList<CameraId> cameraIds, Telvonex.Core.IResults<MediaProfileConfigurationsDto> reportResult, CancellationToken ct);

        /// <summary>
        /// Retrieves the media profile configurations for the cameras.
        /// </summary>
        /// <param name="cameraIds">The ids of the cameras and their listening port numbers.</param>
        /// <param name="ct">The cancellation token.</param>
        Task<IEnumerable<CameraMediaProfilesDto>> GetCameraMediaProfilesAsync(IReadOnlyList<CameraId> cameraIds, CancellationToken ct);

        /// <summary>
        /// Updates the media profiles of the cameras.
        /// Returns a collection of media profiles that were not updated.
        /// </summary>
        /// <param name="mediaProfileUpdateDtos">The profiles which update info to use for updating.</param>
        /// <param name="ct">The cancellation token.</param>
        Task<IEnumerable<UpdateFailedResultDto>> UpdateMediaProfilesAsync(IReadOnlyList<MediaProfileUpdateDto> mediaProfileUpdateDtos, CancellationToken ct);

        /// <summary>
        /// Uploads the media profiles of the cameras.
        /// Returns a collection of media profiles that were not updated.
        /// </summary>
        /// <param name="mediaProfileUpdateDtos">The profiles which update info to use for updating.</param>
        /// <param name="viewModel">The view model to use for progress</param>
        Task<IEnumerable<UpdateFailedResultDto>> UploadMediaProfilesAsync(IReadOnlyList<MediaProfileUpdateDto> mediaProfileUpdateDtos, IViewModelBase? viewModel);

        /// <summary>
        /// Raised after media profiles were updated on the server, so views streaming them reload.
        /// </summary>
        event System.EventHandler OnMediaProfileChanged;
    }

    /// <summary>
    /// The quality tier of a media profile.
    /// </summary>
    public enum MediaProfileType
    {
        High,
        Medium,
        Low
    }
}
