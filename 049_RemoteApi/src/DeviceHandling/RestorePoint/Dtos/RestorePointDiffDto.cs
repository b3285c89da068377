/*
 * Result of comparing a restore point. It either carries its items and supported types with result
 * code Ok, or carries only a result code.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointDiffDto
{
    public RestorePointDiffDto(RestorePointIdDto id, IList<RestorePointItemDto> restorePointItems,
        IList<RestorePointItemTypeDto> supportedTypes)
    {
        Id = id;
        RestorePointItems = restorePointItems;
        SupportedTypes = supportedTypes;
        // This constructor always reports Ok, so callers do not pass a code for the success case.
        ResultCodeDto = RestorePointDiffResultCodeDto.Ok;
    }

    /// <summary>
    /// Used for non-success results as well. RestorePointItems and SupportedTypes stay null, so
    /// readers should check ResultCodeDto before using them.
    /// </summary>
    public RestorePointDiffDto(RestorePointIdDto id,
        RestorePointDiffResultCodeDto resultCodeDto)
    {
        Id = id;
        ResultCodeDto = resultCodeDto;
    }

    /// <summary>
    /// Leaves every property at its default.
    /// </summary>
    private RestorePointDiffDto()
    {
    }

    [DataMember] public RestorePointIdDto Id { get; private set; }
    [DataMember] public RestorePointDiffResultCodeDto ResultCodeDto { get; private set; }
    [DataMember] public IList<RestorePointItemDto> RestorePointItems { get; private set; }
    [DataMember] public IList<RestorePointItemTypeDto> SupportedTypes { get; private set; }
}
