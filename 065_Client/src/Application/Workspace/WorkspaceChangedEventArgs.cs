using System;

namespace Client.Application.Workspace
{
    /// <summary>
    /// Arguments for workspace changed event.
    /// </summary>
    public class WorkspaceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isTriggeredByUser">Is the selection change triggered by user or system.</param>
        public WorkspaceChangedEventArgs(bool isTriggeredByUser)
        {
            // True when the user made the change, false when the system did. Handlers can use this
            // to react only to user actions.
            this.IsTriggeredByUser = isTriggeredByUser;
        }

        /// <summary>
        /// Gets whether the workspace change is triggered by the user or by the system.
        /// </summary>
        public bool IsTriggeredByUser { get; private set; }
    }
}
