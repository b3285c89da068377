using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// Install the component file that the client task <see cref="UploadTaskId"/> uploads.
    /// </summary>
    [DataContract]
    public class ComponentInstallDto : Dto
    {
        public ComponentInstallDto(Guid serverId, string fileName, Guid uploadTaskId)
            : base(serverId)
        {
            FileName = fileName;
            UploadTaskId = uploadTaskId;
        }

        [DataMember]
        public string FileName { get; private set; }

        [DataMember]
        public Guid UploadTaskId { get; private set; }
    }
}
