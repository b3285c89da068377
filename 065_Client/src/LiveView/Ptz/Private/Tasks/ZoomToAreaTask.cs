namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using System.Drawing;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for zoom to area task.
    /// </summary>
    public class ZoomToAreaTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly Point centerPoint;

        private readonly uint zoomFactor;

        private readonly uint imageWidth;

        private readonly uint imageHeight;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ZoomToAreaTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="centerPoint">The point to center the image around.</param>
        /// <param name="zoomFactor">The zoom factor to use.</param>
        /// <param name="imageWidth">The width of the image.</param>
        /// <param name="imageHeight">The height of the image.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal ZoomToAreaTask(IRemoteServer remoteServer, int cameraId, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.centerPoint = centerPoint;
            this.zoomFactor = zoomFactor;
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the zoom to area task.
        /// </summary>
        /// <remarks>
        /// The zoom to area task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when ZoomToArea
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                // Center point, zoom factor and image size are sent together, so the server reads
                // the point in this frame; for a 640 by 480 image the point should lie within
                // those bounds.
                service.Service.ZoomToArea(this.cameraId, this.centerPoint, this.zoomFactor, this.imageWidth, this.imageHeight);
            }

            // This is reached only if ZoomToArea returns; an exception leaves before these
            // completion args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
