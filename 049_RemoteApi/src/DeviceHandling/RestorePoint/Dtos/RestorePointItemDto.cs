/*
 * One item in a restore point. It holds an id, a type, a name, two string values side by side
 * (Value and CurrentValue) and a recommendation flag, all fixed at construction.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointItemDto
{
    public RestorePointItemDto(RestorePointItemIdDto id, string name, string value, string currentValue,
        RestorePointItemTypeDto itemType, bool isRecommended)
    {
        // The constructor assigns in a different order from its parameters, but each parameter
        // goes to the property with the matching name.
        CurrentValue = currentValue;
        Value = value;
        Name = name;
        ItemType = itemType;
        IsRecommended = isRecommended;
        Id = id;
    }

    [DataMember] public RestorePointItemIdDto Id { get; private set; }
    [DataMember] public RestorePointItemTypeDto ItemType { get; private set; }
    [DataMember] public string Name { get; private set; }
    [DataMember] public string Value { get; private set; }
    [DataMember] public string CurrentValue { get; private set; }
    [DataMember] public bool IsRecommended { get; private set; }
}
