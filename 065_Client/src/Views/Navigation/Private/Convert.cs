/*
 * Maps this layer's rename arguments to the camera API's request DTO, and maps the result DTO back
 * to a ChangeNameResult built from EntityId and Name.
 */
namespace Client.Views.Navigation.Private
{
  using System;

  using WindowsClientApi.Video.Cameras;

  internal static class Convert
  {
    public static ChangeCameraNameDto To(Guid serverId, int cameraId, string newName)
    {
      return new ChangeCameraNameDto(serverId, cameraId, newName);
    }

    public static ChangeNameResult To(ChangeCameraNameResultDto resultDto)
    {
      return new ChangeNameResult(resultDto.EntityId, resultDto.Name);
    }
  }
}
