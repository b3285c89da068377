/*
 * Request to create restore points under one group id, together with a description. Both are fixed
 * at construction.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class CreateRestorePointsRequestDto : Dto
{
    /// <summary>
    /// Uses Dto's parameterless constructor, so no server id is set here.
    /// </summary>
    public CreateRestorePointsRequestDto(RestorePointGroupIdDto groupId, string description)
    {
        GroupId = groupId;
        Description = description;
    }

    [DataMember] public RestorePointGroupIdDto GroupId { get; private set; }
    [DataMember] public string Description { get; private set; }
}
