namespace Server.VideoSourceHandling.Recording
{
    public sealed class RecordingRelatedConfiguration : IRecordingStorageDefaultSettings
    {
    }
}
