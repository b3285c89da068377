using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Devices
{
    /// <summary>
    /// An internal speaker of a device (for example a door station) and the ids of its outputs.
    /// </summary>
    [DataContract]
    public class InternalSpeakerDeviceDto
    {
        public InternalSpeakerDeviceDto(string speakerInternalDeviceId, IReadOnlyList<string> speakerInternalOutputIds)
        {
            SpeakerInternalDeviceId = speakerInternalDeviceId;
            SpeakerInternalOutputIds = speakerInternalOutputIds;
        }

        [DataMember]
        public string SpeakerInternalDeviceId { get; private set; }

        [DataMember]
        public IReadOnlyList<string> SpeakerInternalOutputIds { get; private set; }
    }
}
