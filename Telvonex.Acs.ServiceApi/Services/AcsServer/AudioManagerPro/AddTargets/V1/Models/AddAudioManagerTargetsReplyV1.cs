using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models
{
    public class AddAudioManagerTargetsReplyV1
    {
        public AudioManagerTargetReplyStatusV1 ReplyStatus { get; set; }
    }
}
