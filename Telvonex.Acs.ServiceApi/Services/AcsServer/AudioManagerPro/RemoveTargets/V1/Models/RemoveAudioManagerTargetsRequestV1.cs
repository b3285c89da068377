using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models
{
    public class RemoveAudioManagerTargetsRequestV1
    {
        public List<int> TargetIds { get; set; }
    }
}
