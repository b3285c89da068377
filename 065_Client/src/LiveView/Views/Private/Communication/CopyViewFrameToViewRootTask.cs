namespace Client.LiveView.Views.Private.Communication
{
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Connection;
    using WindowsClientApi.Video.LiveViewLayout;
    using Telvonex.UI.Modules.Progress;

    /// <summary>
    /// Task enabling an async call to the server to copy the content of a certain view frame to another one.
    /// </summary>
    public class CopyViewFrameToViewRootTask : Telvonex.ClientCommunication.AsyncTask
    {
        #region Private data members
        private FolderViewFrameDto viewRoot;
        private int info;
        private ViewFrameDto vf;
        
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the copy view reference task.
        /// </summary>
        /// <param name="remoteServer">The remote server to add view frame copies in.</param>
        /// <param name="vf">The view frame to copy.</param>
        /// <param name="layoutInfo">Info about the layout to save the copy to.</param>
        /// <param name="root">The folder to add the view to.</param>
        internal CopyViewFrameToViewRootTask(IRemoteServer remoteServer, ViewFrameDto vf, int layoutInfo, FolderViewFrameDto root)
            : base(remoteServer)
        {
            // The arguments are stored as given, with no null checks.
            this.vf = vf;
            this.info = layoutInfo;
            this.viewRoot = root;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Override that performs the copy operation. Basic flow:
        /// 1. Get the view service of the remote server.
        /// 2. Post the initial progress.
        /// 3. Do the operation.
        /// 4. Return the completion arguments, marked as cancelled if a cancel is pending.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // Get view service
            using (var serviceHelper = RemoteServer.GetFacade<IViewFacade>())
            {
                // Set initial progress
                PostProgress(10);

                // Copy the view
                serviceHelper.Service.Add(viewRoot, vf, info);

                // The server call has already completed, so a pending cancel only flags the result
                // as cancelled and does not undo the copy.
                return IsCancelPending ? new AsyncTaskCompletedEventArgs(null, true, this) : new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
        #endregion
    }
}
