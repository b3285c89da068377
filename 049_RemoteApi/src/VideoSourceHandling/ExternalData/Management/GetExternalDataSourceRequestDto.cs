namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Asks one server for its external data sources.
    /// </summary>
    [DataContract]
    public class GetExternalDataSourceRequestDto : Dto
    {
        public GetExternalDataSourceRequestDto(Guid serverId) : base(serverId)
        {
        }

    }
}
