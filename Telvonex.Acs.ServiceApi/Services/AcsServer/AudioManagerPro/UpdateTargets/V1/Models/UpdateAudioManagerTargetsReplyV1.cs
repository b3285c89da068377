using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models
{
    public class UpdateAudioManagerTargetsReplyV1
    {
        public AudioManagerTargetReplyStatusV1 ReplyStatus { get; set; }
    }
}
