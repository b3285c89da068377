namespace Client.Recording.WorkspaceRecordings
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.DependencyInjection;
    using Client.Recording.WorkspaceRecordings.Private;
    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// What callers use of <see cref="RecordingWorkspaceEventMessenger"/>.
    /// </summary>
    public interface IRecordingWorkspaceEventMessenger : IEventMessenger
    {

    }
}
