namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for move task.
    /// </summary>
    public class MoveTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly Direction direction;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "MoveTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to move.</param>
        /// <param name="direction">The direction to move the camera in.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal MoveTask(IRemoteServer remoteServer, int cameraId, Direction direction,  EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.direction = direction;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the move task.
        /// </summary>
        /// <remarks>
        /// The move task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when Move
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.Move(this.cameraId, this.direction);
            }

            // This is reached only if Move returns; an exception leaves before these completion
            // args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
