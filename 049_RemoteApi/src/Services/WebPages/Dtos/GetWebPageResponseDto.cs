using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPages.Dtos
{
    /// <summary>
    /// A web page of a server, texts in the language asked for.
    /// </summary>
    [DataContract]
    public class GetWebPageResponseDto : Dto
    {
        [DataMember]
        public WebPageIdDto WebPageId { get; set; }

        [DataMember]
        public WebPageKeyDto WebPageKey { get; set; }

        /// <summary>
        /// The component that adds the page (empty for a plug-in's page).
        /// </summary>
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public Uri WebPageUri { get; set; }

        [DataMember]
        public string WebPageName { get; set; }

        [DataMember]
        public string ToolTip { get; set; }

        [DataMember]
        public string Group { get; set; }

        [DataMember]
        public string HelpTopicId { get; set; }

        [DataMember]
        public ProductionStatus ProductionStatus { get; set; }

        [DataMember]
        public SvgIconDto Icon { get; set; }

        [DataMember]
        public PresentationPlace PresentationPlace { get; set; }
    }
}
