/*
 * Fetches one camera's image configuration from the server as a background task: the worker opens
 * the image configuration facade, reports zero progress, stores the returned configuration for the
 * Configuration property, and then completes with the cancelled flag set only if a cancel was
 * requested while the call ran.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.Video.ImageConfiguration;

namespace Client.Configuration.Cameras.ImageConfiguration.Communication
{
    public class GetImageConfigurationTask : AsyncTask
    {
        private ImageConfigurationDto configuration;

        private int cameraId;
        internal GetImageConfigurationTask(IRemoteServer remoteServer, int cameraId)
            : base(remoteServer)
        {
            this.cameraId = cameraId;
        }

        public ImageConfigurationDto Configuration
        {
            get { return configuration; }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var service = RemoteServer.GetFacade<IImageConfigurationFacade>())
            {                
                this.PostProgress(0);
                // The result is stored before the cancel check, so Configuration can hold data
                // even when the task completes as cancelled.
                configuration = service.Service.GetImageConfiguration(cameraId);
                
                if (!this.IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
