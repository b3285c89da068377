using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models
{
    public class RemoveAudioManagerTargetsReplyV1
    {
        public AudioManagerTargetReplyStatusV1 ReplyStatus { get; set; }
    }
}
