/*
 * Renames a camera through the camera facade. It logs the request, packs the arguments into a DTO
 * with the server id moved to the front, awaits the facade, and maps the returned DTO to a
 * ChangeNameResult.
 */
namespace Client.Views.Navigation.Private
{
  using System;
  using System.Threading.Tasks;

  using WindowsClientApi.Video.Cameras;

  using Telvonex.Core.Logging;

  internal class CameraNameService : ICameraNameService
  {
    private readonly ICameraFacade cameraFacade;

    public CameraNameService(ICameraFacade cameraFacade)
    {
      this.cameraFacade = cameraFacade;
    }

    public async Task<ChangeNameResult> ChangeNameAsync(int cameraId, string newName, Guid serverId)
    {
      Log.Info("Changing camera name on camera {0} -> {1}", cameraId, newName);

      var result = await this.cameraFacade.ChangeCameraNameAsync(Convert.To(serverId, cameraId, newName));

      return Convert.To(result);
    }
  }
}
