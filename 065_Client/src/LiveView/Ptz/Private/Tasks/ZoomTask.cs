namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for zoom task.
    /// </summary>
    public class ZoomTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly int steps;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ZoomTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="steps">The steps to zoom.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal ZoomTask(IRemoteServer remoteServer, int cameraId, int steps, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.steps = steps;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the zoom task.
        /// </summary>
        /// <remarks>
        /// The zoom task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when Zoom
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.Zoom(this.cameraId, this.steps);
            }

            // This is reached only if Zoom returns; an exception leaves before these completion
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
