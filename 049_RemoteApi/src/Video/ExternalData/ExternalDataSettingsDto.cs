namespace WindowsClientApi.Video.ExternalData
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// A server's external data settings: how long external data is kept.
    /// </summary>
    [DataContract]
    public class ExternalDataSettingsDto : Dto
    {
        public ExternalDataSettingsDto(Guid serverId, uint retentionTime)
            : base(serverId)
        {
            RetentionTime = retentionTime;
        }

        [DataMember]
        public uint RetentionTime { get; private set; }
    }
}
