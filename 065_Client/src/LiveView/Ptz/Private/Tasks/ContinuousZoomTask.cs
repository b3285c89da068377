namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for continuous zoom task.
    /// </summary>
    public class ContinuousZoomTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly int speed;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ContinuousZoomTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="speed">The speed to use.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal ContinuousZoomTask(IRemoteServer remoteServer, int cameraId, int speed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.speed = speed;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the continuous zoom task.
        /// </summary>
        /// <remarks>
        /// The continuous zoom task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when the call
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.ContinuousZoom(this.cameraId, this.speed);
            }

            // This is reached only if ContinuousZoom returns; an exception leaves before these
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
