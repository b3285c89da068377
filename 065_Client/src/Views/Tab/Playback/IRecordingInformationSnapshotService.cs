/*
 * Declares an asynchronous recording snapshot lookup by optional camera id, server and time. It
 * may return null and honours cancellation.
 */
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Tab.Playback;

public interface IRecordingInformationSnapshotService
{
    Task<BitmapSource?> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct);
}
