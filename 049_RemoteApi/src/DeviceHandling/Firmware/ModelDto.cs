/*
 * Pairs a model string with its ProductType. Both are set once at construction and serialized as
 * data members.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.Firmware;

[DataContract]
public class ModelDto(string model, ProductType productType) : Dto
{
    [DataMember] public string Model { get; private set; } = model;
    [DataMember] public ProductType ProductType { get; private set; } = productType;
}
