using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.Layout
{
    /// <summary>
    /// What kind of view frame a layout item holds; None when it holds none.
    /// </summary>
    [DataContract]
    public enum ViewType
    {
        [EnumMember]
        None,

        [EnumMember]
        SingleCamera,

        [EnumMember]
        Group,

        [EnumMember]
        Grid,

        [EnumMember]
        Hotspot,

        [EnumMember]
        Map,

        [EnumMember]
        Sequence,

        [EnumMember]
        Device,

        [EnumMember]
        Label,

        [EnumMember]
        Web,

        /// <summary>
        /// The older name of Group (a folder of views).
        /// </summary>
        Folder = Group,

        /// <summary>
        /// The older name of SingleCamera.
        /// </summary>
        Camera = SingleCamera,

        /// <summary>
        /// The client's name of Grid (a split view).
        /// </summary>
        Split = Grid,

        /// <summary>
        /// The client's name of Web.
        /// </summary>
        WebView = Web
    }
}
