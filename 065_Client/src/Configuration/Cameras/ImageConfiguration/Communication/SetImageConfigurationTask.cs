/*
 * Sends an image configuration for one camera to the server as a background task; the camera id
 * and configuration are fixed at construction, and the worker opens the facade, reports zero
 * progress, sends them and reports completion with no error and no cancellation.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.ImageConfiguration;
using WindowsClientApi.Common.RemoteAsync;


namespace Client.Configuration.Cameras.ImageConfiguration.Communication
{
    public class SetImageConfigurationTask : AsyncTask
    {
        readonly ImageConfigurationDto imageConfiguration;
        readonly int cameraId;

        internal SetImageConfigurationTask(IRemoteServer remoteServer, int cameraId, ImageConfigurationDto imageConfiguration)
            : base(remoteServer)
        {
            // Cancellation is switched off, which matches the worker: it never checks for a
            // pending cancel and always reports a non-cancelled completion.
            this.IsCancelSupported = false;
            this.imageConfiguration = imageConfiguration;
            this.cameraId = cameraId;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var service = RemoteServer.GetFacade<IImageConfigurationFacade>())
            {
                this.PostProgress(0);
                service.Service.SetImageConfiguration(cameraId, imageConfiguration);
            }
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
