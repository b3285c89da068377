namespace Client.Common.Snapshots.Private
{
    using System;
    using System.Threading.Tasks;
    
    /// <summary>
    /// This is a service that decodes the snapshot and represents the snapshot in a viewable format.
    /// This is needed for the snapshot since the viewmodels for the snapshot requires a bitmap.
    /// </summary>
    internal interface ISnapshotDecodingService : IDisposable
    {
        /// <summary>
        /// Completes with a bitmap that a snapshot view model can display.
        /// </summary>
        Task<SnapshotBitmap> DecodeFrameAsync(SnapshotMediaFrame snapshotMediaFrame);

        /// <summary>
        /// Decodes on the calling thread, applying the transform (redaction, dewarp or stitching) when one is given.
        /// </summary>
        SnapshotBitmap DecodeFrame(SnapshotMediaFrame snapshotMediaFrame, Client.Common.FrameDecoding.FrameTransformConfiguration frameTransformConfiguration);
    }
}
