/*
 * Extends the workspace contract with access to its recordings control.
 */
using Client.Application.Workspace;

namespace Client.Recording.WorkspaceRecordings.Private
{
    public interface IRecordingsWorkspace : IWorkspace
    {
        RecordingsControl GetRecordingControl();
    }
}
