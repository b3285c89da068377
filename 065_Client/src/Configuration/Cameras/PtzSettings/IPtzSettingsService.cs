/*
 * Manages camera presets in two sets. Optical presets are listed, added, removed and recalled as
 * PtzPresetDto. Digital presets are stored from pan, tilt and zoom values and are removed by id.
 */
using WindowsClientApi.Video.Ptz;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Configuration.Cameras.PtzSettings
{
    public interface IPtzSettingsService
    {
        Task<IEnumerable<PtzPresetDto>> ListPresetsAsync(CameraModel camera, CancellationToken ct);
        /// <summary>
        /// Returns a read-only preset list; editPreset defaults to false, and owner is the view
        /// model passed along with the request.
        /// </summary>
        Task<IReadOnlyList<PtzPresetDto>> AddPresetAsync(CameraModel camera, string presetName, IViewModelBase owner, bool editPreset = false);
        /// <summary>
        /// Removal also returns a read-only list of presets.
        /// </summary>
        Task<IReadOnlyList<PtzPresetDto>> RemovePresetsAsync(CameraModel camera, IReadOnlyList<PtzPresetDto> presets);
        Task GotoPresetAsync(CameraModel camera, PtzPresetDto preset);

        /// <summary>
        /// Digital presets use their own DTO type and calls, separate from the optical preset
        /// methods above.
        /// </summary>
        Task<IEnumerable<DigitalPtzPresetDto>> ListDigitalPresetsAsync(CameraModel camera, CancellationToken ct);
        Task AddDigitalPresetAsync(CameraModel camera, string presetName, double pan, double tilt, double zoom, IViewModelBase owner);
        Task RemoveDigitalPresetsAsync(CameraModel camera, IReadOnlyList<int> presetIds);
    }
}
