namespace Client.LiveView.Ptz.Private.Tasks
{
    using System;
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// Enclosing class for goto preset task.
    /// </summary>
    public class GotoPresetTask : AsyncTask
    {
        private readonly int cameraId;

        private readonly string presetName;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "GotoPresetTask" /> class.
        /// </summary>
        /// <param name="remoteServer">The remote server where the service is located.</param>
        /// <param name="cameraId">The id of the camera to move to preset position.</param>
        /// <param name="presetName">The preset position to where the camera should go.</param>
        /// <param name="taskCompleted">An eventhandler called when the task is completed.</param>
        internal GotoPresetTask(IRemoteServer remoteServer, int cameraId, string presetName, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
            this.presetName = presetName;
            // Subscribing in the constructor means the handler is attached before the task can
            // run.
            this.TaskCompleted += taskCompleted;
            // Cancellation is off because the worker is a single remote call with no place it
            // could stop.
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// The method that executes the goto preset task.
        /// </summary>
        /// <remarks>
        /// The goto preset task does not support cancellation.
        /// </remarks>
        /// <returns>The EventArgs that the event TaskCompleted raises.</returns>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // A facade is taken for each run and disposed by the using block, even when GotoPreset
            // throws.
            using (IServiceHelper<IPtzFacade> service = this.RemoteServer.GetFacade<IPtzFacade>())
            {
                // The preset is chosen by name only, so the name must match what the server holds
                // for this camera.
                service.Service.GotoPreset(this.cameraId, this.presetName);
            }

            // This is reached only if GotoPreset returns; an exception leaves before these args
            // are built.
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
