namespace Server.Video.Recording
{
    using System.Collections.Generic;
    using Server.Common.Transactions;
    using Server.Video.Recording.Private.Adapters.Persistence;
    using Server.Video.Recording.TimeUtility;

    public interface IRecordingRepository
    {
        /// <summary>The recording, or null when there is none with this id.</summary>
        RecordingVO TryGetRecording(RecordingId recordingId, ILegacyReadSession session);

        /// <summary>The recording's files that overlap the interval, earliest first.</summary>
        IEnumerable<FileVO> GetFilesOrderedByStartTime(RecordingId recordingId, TimeInterval interval, ILegacyReadSession session);
    }
}
