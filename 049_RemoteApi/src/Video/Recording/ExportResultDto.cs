namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// The outcomes of an export on one server, and where the export was written.
    /// </summary>
    [DataContract]
    public class ExportResultDto : Dto
    {
        public ExportResultDto(Guid serverId, string exportPath) : base(serverId)
        {
            this.ExportPath = exportPath;
            this.Results = new List<ExportResultInformationDto>();
        }

        [DataMember]
        public string ExportPath { get; set; }

        [DataMember]
        public IList<ExportResultInformationDto> Results { get; set; }

        /// <summary>
        /// Where the client saved the export.
        /// </summary>
        [DataMember]
        public string LocalPath { get; set; }
    }
}
