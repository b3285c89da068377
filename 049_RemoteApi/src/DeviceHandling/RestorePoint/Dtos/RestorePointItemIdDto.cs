/*
 * Wraps the Guid of a restore point item in a Dto.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointItemIdDto(Guid id) : Dto
{
    [DataMember] public Guid Id { get; private set; } = id;
}
