/*
 * Lists the overall outcomes of an automatic camera import. None is pinned to 0 and the other
 * members follow as 1 to 5.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras
{
    [DataContract]
    public enum AutomaticCameraImportResultDto
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        UserPrivilegesError,

        [EnumMember]
        Imported,

        [EnumMember]
        SomeErrorDuringImport,

        [EnumMember]
        ImportFailed,

        [EnumMember]
        CannotImport
    }
}
