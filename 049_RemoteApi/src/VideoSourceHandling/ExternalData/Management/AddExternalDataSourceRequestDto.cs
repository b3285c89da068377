namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A new external data source: its key (unique on the server), name and the view shown with its data.
    /// </summary>
    [DataContract]
    public class AddExternalDataSourceRequestDto : Dto
    {
        public AddExternalDataSourceRequestDto(Guid serverId, string sourceKey, string name, int? viewId)
            : base(serverId)
        {
            SourceKey = sourceKey;
            Name = name;
            ViewId = viewId;
        }

        [DataMember]
        public string SourceKey { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int? ViewId { get; private set; }
    }
}
