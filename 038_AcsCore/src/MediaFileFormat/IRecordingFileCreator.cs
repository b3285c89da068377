/*
 * Declares creation of a RecordingStreamPair for a given FileWriterId.
 */
namespace AcsCore.MediaFileFormat
{
    public interface IRecordingFileCreator
    {
        RecordingStreamPair CreateRecordingStreamPair(FileWriterId fileWriterId);
    }
}
