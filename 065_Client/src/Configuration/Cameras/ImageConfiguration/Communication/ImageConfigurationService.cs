/*
 * Hands out get and set image configuration tasks for a given camera id, each built against the
 * RemoteServer held by the base class.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using WindowsClientApi.Video.ImageConfiguration;


namespace Client.Configuration.Cameras.ImageConfiguration.Communication
{
    public class ImageConfigurationService : ServiceBase
    {
        public ImageConfigurationService(IRemoteServer remoteServer)
            : base (remoteServer)
        { }

        public GetImageConfigurationTask GetImageConfigurationTask(int cameraId)
        {
            return new GetImageConfigurationTask(RemoteServer, cameraId);
        }

        public SetImageConfigurationTask CreateSetImageConfigurationTask(int cameraId, ImageConfigurationDto imageConfiguration)
        {
            // The configuration object is passed through as given, so the set task keeps this same
            // reference and sends it when its worker runs.
            return new SetImageConfigurationTask(RemoteServer, cameraId, imageConfiguration);
        }
    }
}
