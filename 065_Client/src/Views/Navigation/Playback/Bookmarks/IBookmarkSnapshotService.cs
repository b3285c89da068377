/*
 * Fetches a snapshot bitmap for a camera, server and time, asynchronously and with cancellation;
 * the camera id may be null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Navigation.Playback.Bookmarks
{
    public interface IBookmarkSnapshotService
    {
        Task<BitmapSource> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct);
    }
}
