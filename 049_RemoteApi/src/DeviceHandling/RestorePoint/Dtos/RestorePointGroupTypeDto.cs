/*
 * Restore point group kinds, serialized by name: Manual 0 (the default), Automatic 1, Event 2.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos
{
    [DataContract]
    public enum RestorePointGroupTypeDto
    {
        [EnumMember]
        Manual,
        [EnumMember]
        Automatic,
        [EnumMember] Event,
    }
}
