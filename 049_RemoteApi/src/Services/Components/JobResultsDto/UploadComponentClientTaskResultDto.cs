using System.Runtime.Serialization;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Services.Components;

namespace WindowsClientApi.Services.Components.JobResultsDto
{
    [DataContract]
    public class UploadComponentClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public UploadComponentDto Component { get; set; }
    }
}
