using System.Runtime.Serialization;



namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// Representing the position of an icon name
    /// </summary>
    [DataContract]
    public enum NamePositionDto
    {
        /// <summary>
        /// Below the icon
        /// </summary>
        [EnumMember]
        Bottom = 0,

        /// <summary>
        /// To the top of the icon
        /// </summary>
        [EnumMember]
        Top = 1
    }
}
