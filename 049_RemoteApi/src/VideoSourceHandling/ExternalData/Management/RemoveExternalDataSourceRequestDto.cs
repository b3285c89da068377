namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    [DataContract]
    public class RemoveExternalDataSourceRequestDto : Dto
    {
        public RemoveExternalDataSourceRequestDto(Guid serverId, int sourceId)
            : base(serverId)
        {
            SourceId = sourceId;
        }

        [DataMember]
        public int SourceId { get; private set; }
    }
}
