/*
 * Binding change kinds, serialized by name: Unknown 0 (the default), Delete 1, Add 2.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling
{
    [DataContract]
    public enum BindingActionDto
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember] Delete,
        [EnumMember] Add
    }
}
