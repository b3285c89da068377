/*
 * Creates an IStreamBuffer for the recording described by a RecordingViewModel.
 */
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.StreamBuffer.Private
{
    public interface IStreamBufferFactory
    {
        IStreamBuffer Create(RecordingViewModel recordingViewModel);
    }
}
