namespace Server.Video.Recording
{
    using AcsCore.MediaFileFormat;

    public interface IRecordingService
    {
        /// <summary>Finds the media and index files of the recording by time.</summary>
        IRecordingStreamSearcher GetRecordingStreamSearcher(RecordingId recordingId);
    }
}
