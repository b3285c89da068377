/*
 * Abstract data-contract base for recorded events that carries the event type name and camera id.
 * Subclasses such as RecordedDurationEventDto add their own serialized members and equality.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Events.Dtos
{
    [DataContract]
    public abstract class RecordedEventDto
    {
        protected RecordedEventDto(string type, CameraIdDto cameraId)
        {
            CameraId = cameraId;
            Type = type;
        }

        [DataMember]
        public CameraIdDto CameraId { get; set; }

        [DataMember]
        public string Type { [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")] get; set; }
    }
}
