namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models
{
    public class AudioManagerTargetV1
    {
        public int TargetId { get; set; }

        public string NiceName { get; set; }

        public bool MicrophoneEnabled { get; set; }

        public AudioManagerTargetTypeV1 Type { get; set; }

        public int? AudioSourceId { get; set; }
    }
}
