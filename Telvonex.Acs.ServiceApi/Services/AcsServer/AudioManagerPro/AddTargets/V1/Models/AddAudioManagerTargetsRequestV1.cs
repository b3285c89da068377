using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models
{
    public class AddAudioManagerTargetsRequestV1
    {
        public List<AudioManagerTargetV1> Targets { get; set; } = new List<AudioManagerTargetV1>();
    }
}
