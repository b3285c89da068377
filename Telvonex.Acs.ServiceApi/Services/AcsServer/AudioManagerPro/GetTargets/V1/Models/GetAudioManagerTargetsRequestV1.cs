using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models
{
    public class GetAudioManagerTargetsRequestV1
    {
        public AudioManagerTargetsRangeV1 Range { get; set; }
    }
}
