using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// A component file uploaded to the server, by the id of the upload.
    /// </summary>
    [DataContract]
    public class UploadComponentDto
    {
        public UploadComponentDto(Guid fileId)
        {
            FileId = fileId;
        }

        [DataMember]
        public Guid FileId { get; private set; }
    }
}
