namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models
{
    public class AudioManagerTargetReplyStatusV1
    {
        public AudioManagerTargetReplyStatusCodeV1 StatusCode { get; set; }

        public string StatusMessage { get; set; }
    }
}
