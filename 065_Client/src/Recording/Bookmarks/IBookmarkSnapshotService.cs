/*
 * Declares an asynchronous, cancellable snapshot fetch for a server and a time, where the camera
 * id may be null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using Telvonex.ClientCommunication.Servers;



namespace Client.Recording.Bookmarks
{
    public interface IBookmarkSnapshotService
    {
        Task<BitmapSource> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct);
    }
}
