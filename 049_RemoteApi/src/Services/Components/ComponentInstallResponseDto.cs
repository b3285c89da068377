using System.Runtime.Serialization;
using WindowsClientApi.Common.Jobs;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// How the install ended, and the id of the component installd.
    /// </summary>
    [DataContract]
    public class ComponentInstallResponseDto
    {
        public ComponentInstallResponseDto(JobStatus result, string componentId)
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
