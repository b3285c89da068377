/*
 * Maps rename requests and replies to and from the API's DTOs. The result takes the DTO's EntityId
 * and Name and no exception, so it always reports success.
 */
using System;
using WindowsClientApi.Video.Cameras;

namespace Client.Common.Cameras.Communication
{
    static class Convert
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
