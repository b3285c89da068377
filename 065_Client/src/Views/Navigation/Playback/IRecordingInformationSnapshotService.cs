using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Navigation.Playback
{
    /// <summary>
    /// Fetches a single frame of a recording at a given time.
    /// </summary>
    public interface IRecordingInformationSnapshotService
    {
        /// <summary>
        /// Gets a snapshot of either a video or still frame
        /// </summary>
        /// <param name="cameraId">Id of the camera</param>
        /// <param name="serverId">Id of the server</param>
        /// <param name="time">Time for the snapshot</param>
        /// <param name="ct">Cancellation token for async operations</param>
        /// <returns>Bitmap source</returns>
        Task<BitmapSource> GetSnapshotAsync(int? cameraId, ServerId serverId, System.DateTime time, CancellationToken ct);
    }
}
