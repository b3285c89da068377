using System.Runtime.Serialization;
using RemoteApi.Common;
using RemoteApi.DeviceHandling.Devices;

namespace RemoteApi.DeviceHandling.Firmware;

/// <summary>
/// Device model name with its product type.
/// </summary>
[DataContract]
public class ModelDto(string model, ProductType productType) : Dto
{
    [DataMember] public string Model { get; private set; } = model;
    [DataMember] public ProductType ProductType { get; private set; } = productType;
}
