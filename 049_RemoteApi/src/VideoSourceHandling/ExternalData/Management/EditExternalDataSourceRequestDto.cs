namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// New name and view of an external data source.
    /// </summary>
    [DataContract]
    public class EditExternalDataSourceRequestDto : Dto
    {
        public EditExternalDataSourceRequestDto(Guid serverId, int sourceId, string sourceKey, string name, int? viewId)
            : base(serverId)
        {
            SourceId = sourceId;
            SourceKey = sourceKey;
            Name = name;
            ViewId = viewId;
        }

        [DataMember]
        public int SourceId { get; private set; }

        [DataMember]
        public string SourceKey { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int? ViewId { get; private set; }
    }
}
