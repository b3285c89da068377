/*
 * Declares an asynchronous bookmark snapshot lookup by optional camera id, server and time. It may
 * return no image and honours cancellation.
 */
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Tab.Playback.Bookmark;

public interface IBookmarkSnapshotService
{
    Task<BitmapSource?> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct);
}
