/*
 * Runs the shared command that sets the view state's current time, passing no parameter and no
 * target.
 */
using Client.Recording.WorkspaceRecordings.Private;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    internal class SmartSearchCommandWrapper : ISmartSearchCommandWrapper
    {
        public void SetViewStateCurrentTime()
        {
            RecordingsControl.SetViewStateCurrentTimeCommand.Execute(null, null);
        }
    }
}
