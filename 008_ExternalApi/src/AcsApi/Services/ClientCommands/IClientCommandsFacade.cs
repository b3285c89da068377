using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.ClientCommands
{
    /// <summary>
    /// ACS external API operations related to client commands task.
    /// </summary>
    [ServiceContract]
    public interface IClientCommandsFacade
    {
        /// <summary>
        /// Go to cameras on specified ACS client.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        /// <param name="cameraIds">Cameras to be selected in results for specified client.</param>
        [HttpGet]
        [HttpPost]
        Task GoToCamerasAsync(string machineName, IReadOnlyList<CameraIdDto> cameraIds, CancellationToken ct);

        /// <summary>
        /// Go to live view on specified ACS client.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        [HttpGet]
        [HttpPost]
        Task GoToLiveViewAsync(string machineName, CancellationToken ct);

        /// <summary>
        /// Start recorded video playback session on specified ACS client.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        [HttpGet]
        [HttpPost]
        Task StartPlaybackAsync(string machineName, CancellationToken ct);

        /// <summary>
        /// Pause recorded video playback session on specified ACS client.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        [HttpGet]
        [HttpPost]
        Task PausePlaybackAsync(string machineName, CancellationToken ct);

        /// <summary>
        /// Set playback speed currently used by timeline on ACS client of interest.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        /// <param name="speed">New playback speed..</param>
        [HttpGet]
        [HttpPost]
        Task SetPlaybackSpeedAsync(string machineName, double speed, CancellationToken ct);

        /// <summary>
        /// Set playback position currently used by timeline on ACS client of interest.
        /// </summary>
        /// <param name="machineName">Name of ACS client machine. No match returns empty results.</param>
        /// <param name="position">new playback position in UTC in ISO 8601 round-trip format.</param>
        /// <remarks>
        /// Available from ACS version 6.9.
        /// </remarks>
        [HttpGet]
        [HttpPost]
        Task SetPlaybackPositionUtcAsync(string machineName, string position, CancellationToken ct);
    }
}
