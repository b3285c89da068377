using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    /// <summary>
    /// A web page view; WebPageId is set when the page is a component's web page.
    /// </summary>
    [DataContract]
    public class WebpageViewFrameDto : ViewFrameDto
    {
        public WebpageViewFrameDto(Guid serverId, int? id, int? version, string name, string url, int? webPageId)
            : base(serverId, id, version, name)
        {
            Url = url;
            WebPageId = webPageId;
        }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public int? WebPageId { get; set; }
    }
}
