using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models
{
    public class GetAudioManagerTargetsReplyV1
    {
        public AudioManagerTargetReplyStatusV1 ReplyStatus { get; set; }

        public List<AudioManagerTargetV1> Targets { get; set; } = new List<AudioManagerTargetV1>();

        public bool ContainsLastTarget { get; set; }
    }
}
