using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// Update the component <see cref="ComponentId"/> from the component file that the client task
    /// <see cref="UploadTaskId"/> uploads.
    /// </summary>
    [DataContract]
    public class ComponentUpdateDto : Dto
    {
        public ComponentUpdateDto(Guid serverId, string componentId, string fileName, Guid uploadTaskId)
            : base(serverId)
        {
            ComponentId = componentId;
            FileName = fileName;
            UploadTaskId = uploadTaskId;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public string FileName { get; private set; }

        [DataMember]
        public Guid UploadTaskId { get; private set; }
    }
}
