namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using System.Drawing;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for center task.
    /// </summary>
    public class CenterTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly Point point;

        private readonly uint imageWidth;

        private readonly uint imageHeight;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "CenterTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to center.</param>
        /// <param name="point">The point to center the image on.</param>
        /// <param name="imageWidth">The width of the image.</param>
        /// <param name="imageHeight">The height of the image.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal CenterTask(IRemoteServer remoteServer, int cameraId, Point point, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.point = point;
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker makes a single remote call with no point at
            // which it could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the center task.
        /// </summary>
        /// <remarks>
        /// The center task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when Center
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                // The point is sent together with the image size so the server can read it
                // relative to that frame.
                service.Service.Center(this.cameraId, this.point, this.imageWidth, this.imageHeight);
            }

            // This is reached only if Center returns; an exception leaves before these completion
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
