using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Recording
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface ICameraRecordingProfileFacade
    {
        /// <summary>
        /// Posts one profile per camera to results as the server collects them.
        /// </summary>
        Task GetRecordingProfilesAsync(IEnumerable<IdDto> cameraIds, Telvonex.Core.IResults<CameraRecordingProfileDto> results, CancellationToken ct);
    }
}
