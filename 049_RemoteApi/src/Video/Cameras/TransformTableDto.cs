/*
 * Carries a camera transform table as raw bytes together with its id and description; all three
 * are set once by the constructor and the byte array is kept by reference.
 */
namespace WindowsClientApi.Video.Cameras
{
    using System.Runtime.Serialization;

    [DataContract]
    public class TransformTableDto
    {
        public TransformTableDto(byte[] rawTransformTable, string id, string description)
        {
            this.RawTransformTable = rawTransformTable;
            this.Id = id;
            this.Description = description;
        }
        
        [DataMember]
        public byte[] RawTransformTable { get; private set; }

        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string Description { get; private set; }
    }
}
