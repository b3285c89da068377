namespace Client.Recording.FrameGrabber
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using Client.Configuration.Cameras.ScheduledExport.Data;

    /// <summary>
    /// What callers use of <see cref="SnapshotUpdater"/>.
    /// </summary>
    public interface ISnapshotUpdater
    {
        void GrabAndUpdateSnapshot(RecordingViewModel recording, bool scaleDownPicture);

        BitmapSource GrabSnapshot( RecordingViewModel recording, DateTime snapshotTime, bool scaleDownPicture);

        Task<BitmapSource> GrabSnapshotAsync(RecordingViewModel recording, DateTime snapshotTime, bool scaleDownPicture);
    }
}
