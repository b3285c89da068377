/*
 * Sends a camera rename to the server through the camera facade and turns the reply into a
 * ChangeNameResult, using the Convert in this namespace in both directions.
 */
using System.Threading.Tasks;
using WindowsClientApi.Video.Cameras;
using Client.Views.Navigation;

namespace Client.Common.Cameras.Communication
{
    internal class CameraNameService : ICameraNameService
    {
        private readonly ICameraFacade cameraFacade;

        public CameraNameService(ICameraFacade cameraFacade)
        {
            this.cameraFacade = cameraFacade;
        }

        public async Task<ChangeNameResult> ChangeNameAsync(int cameraId, string newName, System.Guid serverId)
        {
            Telvonex.Core.Logging.Log.Info("Changing camera name on camera {0} -> {1}", cameraId, newName);
            var changeNameResult = await cameraFacade.ChangeCameraNameAsync(Convert.To(serverId, cameraId, newName));
            // There is no try/catch here, so facade exceptions reach the caller, and a returned
            // result is always the successful kind built from the reply.
            return Convert.To(changeNameResult);
        }
    }
}
