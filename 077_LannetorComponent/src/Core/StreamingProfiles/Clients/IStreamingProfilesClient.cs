/*
 * Request and reply client for targets: get, add, update and remove each take a typed V1 request
 * and return a typed reply.
 */
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models;

namespace Lannetor.Component.Core.StreamingProfiles.Clients;

public interface IStreamingProfilesClient
{
    /// <summary>
    /// Every reply type is nullable, so callers have to check for null before reading it.
    /// </summary>
    Task<GetAudioManagerTargetsReplyV1?> GetTargetsAsync(GetAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken);

    Task<AddAudioManagerTargetsReplyV1?> AddTargetAsync(AddAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken);

    Task<UpdateAudioManagerTargetsReplyV1?> UpdateTargetAsync(UpdateAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken);

    Task<RemoveAudioManagerTargetsReplyV1?> RemoveTargetAsync(RemoveAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken);
}
