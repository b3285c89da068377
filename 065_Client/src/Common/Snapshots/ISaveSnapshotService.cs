namespace Client.Common.Snapshots
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Saves a snapshot to the user's snapshot folder: the frame a stream shows now, or a rendered image (a map);
    /// the name and time make the file name, the camera and view say where it was taken.
    /// </summary>
    public interface ISaveSnapshotService
    {
        void TakeSnapshot(Window owner, string name, DateTime dateTime, IStreamController streamController, bool openFolder);

        void TakeSnapshot(Window owner, string name, int? cameraId, int? viewFrameId, ServerId serverId, DateTime dateTime, IStreamController streamController, bool openFolder);

        void TakeSnapshot(Window owner, string name, int? cameraId, int? viewFrameId, ServerId serverId, BitmapSource snapshot);
    }
}
