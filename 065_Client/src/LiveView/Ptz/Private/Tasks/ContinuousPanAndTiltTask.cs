namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for continuous pan and tilt task.
    /// </summary>
    public class ContinuousPanAndTiltTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly int panSpeed;

        private readonly int tiltSpeed;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ContinuousPanAndTiltTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to pan and tilt.</param>
        /// <param name="panSpeed">The pan speed to use.</param>
        /// <param name="tiltSpeed">The tilt speed to use.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal ContinuousPanAndTiltTask(IRemoteServer remoteServer, int cameraId, int panSpeed, int tiltSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the continuous pan and tilt task.
        /// </summary>
        /// <remarks>
        /// The continuous pan and tilt task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when the call
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                // Both speeds go in one call, so pan and tilt are set together.
                service.Service.ContinuousPanAndTilt(this.cameraId, this.panSpeed, this.tiltSpeed);
            }

            // This is reached only if the remote call returns; an exception leaves before these
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
