using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.TimeOverlay
{
    /// <summary>
    /// How setting the overlay went on one camera.
    /// </summary>
    [DataContract]
    public class SetOverlayResultDto
    {
        public SetOverlayResultDto(IdDto idDto, SetOverlayResult result)
        {
            IdDto = idDto;
            Result = result;
        }

        [DataMember]
        public IdDto IdDto { get; private set; }

        [DataMember]
        public SetOverlayResult Result { get; private set; }
    }
}
