using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro
{
    /// <summary>
    /// Requests to the ACS server: the audio manager targets of the streaming profiles.
    /// </summary>
    [Channel("acs.audioManagerPro.targets.v1")]
    public interface IAudioManagerTargetsRequestsChannelV1 : IChannel
    {
    }
}
