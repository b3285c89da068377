namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for continuous traverse task.
    /// </summary>
    public class ContinuousTraverseTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly int traverseSpeed;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ContinuousTraverseTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to traverse.</param>
        /// <param name="traverseSpeed">The traverse speed.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal ContinuousTraverseTask(IRemoteServer remoteServer, int cameraId, int traverseSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.traverseSpeed = traverseSpeed;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the continuous traverse task.
        /// </summary>
        /// <remarks>
        /// The continuous traverse task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when the call
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.ContinuousTraverse(this.cameraId, this.traverseSpeed);
            }

            // This is reached only if ContinuousTraverse returns; an exception leaves before these
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
