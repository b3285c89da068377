using System.Runtime.Serialization;
using WindowsClientApi.Common.Jobs;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// How the update ended, and the id of the component updated.
    /// </summary>
    [DataContract]
    public class ComponentUpdateResponseDto
    {
        public ComponentUpdateResponseDto(JobStatus result, string componentId)
        {
            Result = result;
            ComponentId = componentId;
        }

        [DataMember]
        public JobStatus Result { get; private set; }

        [DataMember]
        public string ComponentId { get; private set; }
    }
}
