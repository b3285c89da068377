/*
 * Converts whole lists through the implicit operators of StreamingProfileTargetDto, keeping source
 * order and returning a new list.
 */
using Lannetor.Component.Core.Device.Dto;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Lannetor.Component.Core.StreamingProfiles.Dto.Extensions;

public static class StreamingProfileTargetDtoExtension
{
    public static List<StreamingProfileTargetDto> ToStreamingProfileTargetList(this List<DeviceDto> devices)
    {
        // The cast picks the DeviceDto operator; the other overload uses the AudioManagerTargetV1
        // one.
        return devices.Select(d => (StreamingProfileTargetDto)d).ToList();
    }

    public static List<StreamingProfileTargetDto> ToStreamingProfileTargetList(this IReadOnlyList<AudioManagerTargetV1> targets)
    {
        return targets.Select(d=> (StreamingProfileTargetDto)d).ToList();
    }
}
