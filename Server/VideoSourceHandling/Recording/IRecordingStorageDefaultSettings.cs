namespace Server.VideoSourceHandling.Recording
{
    /// <summary>
    /// Default recording storage settings, registered in the settings service by the server program.
    /// </summary>
    public interface IRecordingStorageDefaultSettings
    {
    }
}
