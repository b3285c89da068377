/*
 * Data-contract result of a restore point comparison: Ok, or a communication, credential or
 * general error.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos
{
    [DataContract]
    public enum RestorePointDiffResultCode
    {
        [EnumMember] Ok,
        [EnumMember] CommunicationError,
        [EnumMember] InvalidCredentials,
        [EnumMember] Error
    }
}
