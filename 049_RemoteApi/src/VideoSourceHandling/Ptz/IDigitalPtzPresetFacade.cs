using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IDigitalPtzPresetFacade
    {
        /// <remarks>For internal use only.</remarks>
        Task<IEnumerable<DigitalPtzPresetDto>> ListPresetsAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task AddPresetAsync(IdDto cameraId, string presetName, double pan, double tilt, double zoom, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task RemovePresetsAsync(IdDto cameraId, IReadOnlyList<int> presetIds, CancellationToken ct);
    }
}
