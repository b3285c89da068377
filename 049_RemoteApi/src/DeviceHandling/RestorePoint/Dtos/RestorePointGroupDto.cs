/*
 * A timestamped group of restore points with a description and a group type. The restore points
 * are held as a list of RestorePointDto.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointGroupDto
{
    public RestorePointGroupDto(RestorePointGroupIdDto groupId, string description, DateTime timestamp,
        RestorePointGroupTypeDto restorePointGroupTypeDto, IList<RestorePointDto> restorePointDtos)
    {
        GroupId = groupId;
        Description = description;
        Timestamp = timestamp;
        RestorePointGroupTypeDto = restorePointGroupTypeDto;
        RestorePointDtos = restorePointDtos;
    }

    /// <summary>
    /// GroupId is the only member here with a public setter, so it can be reassigned after
    /// construction.
    /// </summary>
    [DataMember] public RestorePointGroupIdDto GroupId { get; set; }
    [DataMember] public string Description { get; private set; }
    [DataMember] public DateTime Timestamp { get; private set; }
    [DataMember] public RestorePointGroupTypeDto RestorePointGroupTypeDto { get; private set; }
    [DataMember] public IList<RestorePointDto> RestorePointDtos { get; private set; }
}
