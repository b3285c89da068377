using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IOnvifOsdFacade
    {
        /// <remarks>For internal use only.</remarks>
        Task<IReadOnlyList<OnvifOsdConfigurationDto>> GetOSDsAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task<OsdOptionsDto> GetOSDOptionsAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task CreateOSDAsync(IdDto cameraId, OnvifOsdConfigurationDto osd, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task SetOSDAsync(IdDto cameraId, OnvifOsdConfigurationDto osd, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task DeleteOSDAsync(IdDto cameraId, string osdToken, CancellationToken ct);
    }
}
