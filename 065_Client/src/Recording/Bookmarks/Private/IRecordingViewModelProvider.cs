namespace Client.Recording.Bookmarks.Private
{
    using System;
    using Telvonex.ClientCommunication.Servers;
    using Client.Configuration.Cameras.ScheduledExport.Data;

    /// <summary>
    /// What callers use of <see cref="RecordingViewModelProvider"/>.
    /// </summary>
    public interface IRecordingViewModelProvider
    {
        RecordingViewModel Provide(int cameraId, DateTime time, int recordingId, ServerId serverId);
    }
}
