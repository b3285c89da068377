using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models
{
    public class UpdateAudioManagerTargetsRequestV1
    {
        public List<AudioManagerUpdateTargetV1> Targets { get; set; } = new List<AudioManagerUpdateTargetV1>();
    }
}
