namespace Client.LiveView.Views.Private.Communication
{
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Connection;
    using WindowsClientApi.Video.LiveViewLayout;
    using Telvonex.UI.Modules.Progress;

    /// <summary>
    /// Task enabling an async call to the server to list views and folders on the remote server.
    /// </summary>
    public class GetViewGroupsTask : Telvonex.ClientCommunication.AsyncTask
    {
        #region Private data members
        private ViewListsDto viewInfo;
        
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the view folder task.
        /// </summary>
        /// <param name="remoteServer">The remote server to get folders and views from.</param>
        internal GetViewGroupsTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            // Listing cannot be cancelled, so a pending cancel is not expected here.
            IsCancelSupported = false;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Get the resulted folders and views listings.
        /// </summary>
        public ViewListsDto ViewInfoResult
        {
            // This returns null until the worker has run.
            get { return viewInfo; }
        }
        #endregion
        
        #region Private/protected methods
        /// <summary>
        /// Override that performs the requested call to the server. Basic flow:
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

                // Get the folders
                viewInfo = serviceHelper.Service.ListViewInfo();

                // This task does not support cancel, so the cancelled branch is only reached if
                // the base class sets IsCancelPending anyway.
                return IsCancelPending ? new AsyncTaskCompletedEventArgs(null, true, this) : new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
        #endregion
    }
}
