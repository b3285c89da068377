using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The average bitrate settings of cameras' media profiles.
    /// </summary>
    [ServiceContract]
    public interface IAverageBitrateFacade
    {
        /// <summary>
        /// Stores the average bitrate updates (each names its server).
        /// </summary>
        Task UpdateAverageBitratesAsync(IEnumerable<AverageBitrateUpdateDto> updates, CancellationToken ct);
    }
}
