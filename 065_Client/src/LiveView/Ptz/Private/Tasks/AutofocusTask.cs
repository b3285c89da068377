namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for autofocus task.
    /// </summary>
    public class AutofocusTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly OnOff onOff;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "AutofocusTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to auto-focus.</param>
        /// <param name="onOff">The state  of auto-focus to set.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal AutofocusTask(IRemoteServer remoteServer, int cameraId, OnOff onOff,  EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.onOff = onOff;
            // Subscribing in the constructor means the handler is attached before the task can
            // run, so completion cannot be missed.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker makes a single remote call with no point at
            // which it could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the auto-focus task.
        /// </summary>
        /// <remarks>
        /// The auto-focus task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when the remote
            // call throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                service.Service.Autofocus(this.cameraId, this.onOff);
            }

            // This is reached only if the remote call returns; an exception leaves the method
            // before these completion args are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
