namespace Client.LiveView.Views.Private.Communication
{
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Connection;
    using WindowsClientApi.Video.LiveViewLayout;
    using Telvonex.UI.Modules.Progress;

    /// <summary>
    /// Task enabling an async call to the server for moving a certain layout item before.
    /// </summary>
    public class MoveLayoutItemBeforeTask : Telvonex.ClientCommunication.AsyncTask
    {
        #region Private data members
        /// <summary>
        /// The fields are stored without checks; the server decides whether the two items can be
        /// reordered.
        /// </summary>
        private ViewGroupLayoutItemDto sourceLayoutItemDto;
        private ViewGroupLayoutItemDto targetLayoutItemDto;
        
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the move layout item task.
        /// </summary>
        /// <param name="remoteServer">The remote server to move layout item on.</param>
        /// <param name="sourceLayoutItemDto">The layout item to move.</param>
        /// <param name="targetLayoutItemDto">The layout item to move before.</param>
        internal MoveLayoutItemBeforeTask(IRemoteServer remoteServer, ViewGroupLayoutItemDto sourceLayoutItemDto,
            ViewGroupLayoutItemDto targetLayoutItemDto)
            : base(remoteServer)
        {
            this.sourceLayoutItemDto = sourceLayoutItemDto;
            this.targetLayoutItemDto = targetLayoutItemDto;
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
            using(var serviceHelper = RemoteServer.GetFacade<IViewFacade>())
            {
                // Set initial progress
                PostProgress(10);

                // Move the item
                serviceHelper.Service.MoveBefore(sourceLayoutItemDto, targetLayoutItemDto);

                // The move has already been done on the server, so a pending cancel only marks the
                // result as cancelled.
                return IsCancelPending ? new AsyncTaskCompletedEventArgs(null, true, this) : new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
        #endregion
    }
}
