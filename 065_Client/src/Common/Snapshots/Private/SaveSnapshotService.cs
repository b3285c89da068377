namespace Client.Common.Snapshots.Private
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Saves the frame a stream shows, or a rendered image, through <see cref="ISnapshotService"/> (file name from
    /// the name and time, audit log entry, confirmation and folder as the snapshot settings say). A rendered image
    /// carries the current time.
    /// </summary>
    internal class SaveSnapshotService : ISaveSnapshotService
    {
        private readonly ISnapshotService snapshotService;

        public SaveSnapshotService(ISnapshotService snapshotService)
        {
            this.snapshotService = snapshotService;
        }

        public void TakeSnapshot(Window owner, string name, DateTime dateTime, IStreamController streamController, bool openFolder)
        {
            var bitmap = streamController?.GetSnapshot();
            if (bitmap != null)
            {
                Save(owner, name, dateTime, bitmap, openFolder);
            }
        }

        public void TakeSnapshot(Window owner, string name, int? cameraId, int? viewFrameId, ServerId serverId, DateTime dateTime, IStreamController streamController, bool openFolder)
        {
            TakeSnapshot(owner, name, dateTime, streamController, openFolder);
        }

        public void TakeSnapshot(Window owner, string name, int? cameraId, int? viewFrameId, ServerId serverId, BitmapSource snapshot)
        {
            if (snapshot != null)
            {
                Save(owner, name, DateTime.Now, snapshot, true);
            }
        }

        private void Save(Window owner, string name, DateTime dateTime, BitmapSource bitmap, bool openFolder)
        {
            // The bitmap is drawn at its own pixel size and resolution.
            var size = new Size(bitmap.PixelWidth, bitmap.PixelHeight);
            var image = new Image { Source = bitmap, Width = size.Width, Height = size.Height };
            image.Measure(size);
            image.Arrange(new Rect(size));
            snapshotService.TakeSnapshot(owner, name, dateTime, image, size, new Size(bitmap.DpiX, bitmap.DpiY), openFolder);
        }
    }
}
