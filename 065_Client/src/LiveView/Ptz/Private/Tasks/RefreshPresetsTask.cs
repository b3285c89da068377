namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for refresh presets task.
    /// </summary>
    public class RefreshPresetsTask : AsyncTask
    {
        private readonly int cameraId;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "RefreshPresetsTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to refresh preset positions.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal RefreshPresetsTask(IRemoteServer remoteServer, int cameraId, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the refresh presets task.
        /// </summary>
        /// <remarks>
        /// The refresh presets task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when the call
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.RefreshPresets(this.cameraId);
            }

            // The args carry no result, so any refreshed preset list has to be read by a separate
            // request.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
