namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One choice of a search option: its name, group and the expression it stands for.
    /// </summary>
    [DataContract]
    public class OptionDto : Dto
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string Expression { get; set; }
    }
}
