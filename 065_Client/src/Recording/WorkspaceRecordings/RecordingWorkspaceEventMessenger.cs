/*
 * Gives the recordings workspace a messenger of its own: the base EventMessenger receives a newly
 * created EventAggregator, not a shared one, so its events stay apart from other aggregators.
 */
#region Using Directives

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.DependencyInjection;
using Client.Recording.WorkspaceRecordings.Private;
using Microsoft.Practices.Composite.Events;

#endregion

namespace Client.Recording.WorkspaceRecordings
{
    [SingleInstance]
    public class RecordingWorkspaceEventMessenger : EventMessenger, IRecordingWorkspaceEventMessenger
    {
        public RecordingWorkspaceEventMessenger() : base(new EventAggregator())
        {
        }
    }
}
