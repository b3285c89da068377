/*
 * Read-only bundle of what one camera can do: speaker, microphone and PTZ flags plus dewarp and
 * transform-table details. Every value is set once through the constructor and exposed as a
 * get-only property.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraCapabilitiesDto
    {
        public CameraCapabilitiesDto(
            bool hasSpeaker,
            bool hasMicrophone,
            bool hasPtz,
            DewarpCapabilityDto dewarpCapability,
            TransformTableDto transformTable)
        {
            HasSpeaker = hasSpeaker;
            HasMicrophone = hasMicrophone;
            HasPtz = hasPtz;
            DewarpCapability = dewarpCapability;
            TransformTable = transformTable;
        }

        public bool HasSpeaker { get; }
        public bool HasMicrophone { get; }
        public bool HasPtz { get; }
        /// <summary>
        /// No null check is made, so this holds whatever the caller passed, including null.
        /// </summary>
        public DewarpCapabilityDto DewarpCapability { get; }
        public TransformTableDto TransformTable { get; }
    }
}
