/*
 * Device user roles, serialized by member name, from None (0) through VideoInformationViewer (8);
 * None is what an unset value reads as.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    [DataContract]
    public enum UserRole
    {
        [EnumMember]
        None,

        [EnumMember]
        Administrator,

        [EnumMember]
        Operator,

        [EnumMember]
        Viewer,
        [EnumMember] Anonymous,
        [EnumMember] Extended,
        [EnumMember] User,
        [EnumMember] VideoInformationCreator,
        [EnumMember] VideoInformationViewer,
    }
}
