/*
 * Connects the image configuration facade to the client's model objects. Each call packs the
 * server and camera into an IdDto, and DtoDoConverter converts between DTOs and models. A read
 * that fails in a non-fatal way logs a warning and returns null, so callers treat null as "could
 * not load"; cancellation still propagates. Writes let any facade exception reach the caller.
 */
using WindowsClientApi.Video.ImageConfiguration;
namespace Client.Configuration.Cameras.ImageConfiguration.Process
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using Client.Configuration.Cameras.ImageConfiguration.Data;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using WindowsClientApi.Common;
  using WindowsClientApi.Video.ImageConfiguration;

  public class ImageConfigurationService : IImageConfigurationService
  {
    private readonly IImageConfigurationFacade imageConfigurationFacade;

    public ImageConfigurationService(IImageConfigurationFacade imageConfigurationFacade)
    {
      this.imageConfigurationFacade = imageConfigurationFacade;
    }

    public async Task<ImageConfigurationModel> GetImageConfigurationAsync(ServerId serverId, int cameraId, CancellationToken ct)
    {
      var id = new IdDto(serverId, cameraId);
      try
      {
        return DtoDoConverter.ConvertToDO(await this.imageConfigurationFacade.GetImageConfigurationAsync(id, ct));
      }
      catch (OperationCanceledException)
      {
        // Cancellation is rethrown instead of logged, so the caller can tell an abandoned read
        // from a failed one.
        throw;
      }
      catch (System.Exception e) when (e.IsNotFatal())
      {
        Log.Warn($"Failed to get image configuration for {cameraId}: {e}");
        return null;
      }
    }

    public async Task SetImageConfigurationAsync(ServerId serverId, int cameraId, ImageConfigurationModel imageConfiguration, bool isReverting, CancellationToken ct)
    {
      Parameter.RequiresNotNull(imageConfiguration);
      // isReverting only changes the log wording; the write path is the same either way.
      Log.Info((isReverting ? "Reverting" : "Setting") + " the image configuration.");
      var id = new IdDto(serverId, cameraId);
      var dto = DtoDoConverter.ConvertToDto(imageConfiguration);
      await this.imageConfigurationFacade.SetImageConfigurationAsync(id, dto, ct);
    }
  }
}
