using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPages.Dtos
{
    /// <summary>
    /// The icon of a web page: SVG markup, or the client's default icon.
    /// </summary>
    [DataContract]
    public class SvgIconDto : Dto
    {
        [DataMember]
        public string SvgData { get; set; }

        /// <summary>
        /// The colour in the SVG that the client replaces with the theme's colour.
        /// </summary>
        [DataMember]
        public string PlaceHolderColor { get; set; }

        [DataMember]
        public bool UseDefault { get; set; }
    }
}
