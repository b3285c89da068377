namespace Client.LiveView.Views.Private.Communication
{
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Connection;
    using WindowsClientApi.Video.LiveViewLayout;
    using Telvonex.UI.Modules.Progress;

    /// <summary>
    /// Task enabling an async call to the server to add references to a certain view frame.
    /// </summary>
    public class AddViewFrameReferenceToViewRootTask : Telvonex.ClientCommunication.AsyncTask
    {
        #region Private data members
        /// <summary>
        /// The fields are set once by the constructor and sent unchanged to the server.
        /// </summary>
        private FolderViewFrameDto viewRoot;
        private int info;
        private ContainerViewFrameDto vf;
        
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the add view reference task.
        /// </summary>
        /// <param name="remoteServer">The remote server to add view frame references in.</param>
        /// <param name="vf">The view frame to add references to.</param>
        /// <param name="layoutInfo">Info about the layout to save the reference to.</param>
        /// <param name="root">The folder to add the view to.</param>
        internal AddViewFrameReferenceToViewRootTask(IRemoteServer remoteServer, ContainerViewFrameDto vf, int layoutInfo, FolderViewFrameDto root)
            : base(remoteServer)
        {
            // The arguments are not checked here; null values reach the server call as they are.
            this.vf = vf;
            this.info = layoutInfo;
            this.viewRoot = root;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Override that performs the add operation. Basic flow:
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

                // Add the view references
                serviceHelper.Service.AddAsReference(viewRoot, vf, info);

                // A cancel cannot stop the call already made, so a pending cancel only marks the
                // finished result as cancelled.
                return IsCancelPending ? new AsyncTaskCompletedEventArgs(null, true, this) : new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
        #endregion
    }
}
