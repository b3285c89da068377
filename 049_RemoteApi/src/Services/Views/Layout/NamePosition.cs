using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.Layout
{
    /// <summary>
    /// Where a map icon shows its name.
    /// </summary>
    [DataContract]
    public enum NamePosition
    {
        [EnumMember]
        Bottom = 0,

        [EnumMember]
        Top = 1
    }
}
