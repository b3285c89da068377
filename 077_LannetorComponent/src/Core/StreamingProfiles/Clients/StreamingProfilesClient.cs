/*
 * Sends get, add, remove and update requests for streaming profile targets through request/reply
 * channels obtained from the injected user client. Each method asks _userClient for a requester
 * typed on the shared targets channel interface plus its own request and reply pair, awaits the
 * reply and returns it unchanged. No requester is cached, so a fresh one is fetched on every call.
 * Failures while getting the requester or awaiting the reply are rethrown as
 * StreamingProfilesException.
 */
using Lannetor.Component.Core.StreamingProfiles.Exceptions;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models;

namespace Lannetor.Component.Core.StreamingProfiles.Clients
{
    public class StreamingProfilesClient : IStreamingProfilesClient
    {
        private readonly IUserClient _userClient;

        public StreamingProfilesClient(IUserClient userClient)
        {
            _userClient = userClient;
        }

        public async Task<GetAudioManagerTargetsReplyV1> GetTargetsAsync(GetAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken)
        {
            try
            {
                // The three type arguments pick the channel and the request/reply pair; this pair
                // decides which target operation the call performs.
                var requester = _userClient.GetRequester<IAudioManagerTargetsRequestsChannelV1, GetAudioManagerTargetsRequestV1, GetAudioManagerTargetsReplyV1>();
                return await requester.RequestAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                // Catching Exception also catches cancellation, so a cancelled token surfaces as
                // StreamingProfilesException with the OperationCanceledException kept as
                // InnerException.
                throw new StreamingProfilesException("Could not get streaming profiles targets from PribeVo Pro", e);
            }
        }

        public async Task<RemoveAudioManagerTargetsReplyV1> RemoveTargetAsync(RemoveAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken)
        {
            try
            {
                // Same channel interface as the get call; only the request and reply types differ.
                var requester = _userClient.GetRequester<
                    IAudioManagerTargetsRequestsChannelV1,
                    RemoveAudioManagerTargetsRequestV1,
                    RemoveAudioManagerTargetsReplyV1>();
                return await requester.RequestAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                throw new StreamingProfilesException("Could not remove streaming profiles targets from PribeVo Pro", e);
            }
        }

        public async Task<AddAudioManagerTargetsReplyV1> AddTargetAsync(AddAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken)
        {
            try
            {
                var requester = _userClient.GetRequester<IAudioManagerTargetsRequestsChannelV1, AddAudioManagerTargetsRequestV1, AddAudioManagerTargetsReplyV1>();
                return await requester.RequestAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                // The original error stays as InnerException, so callers that catch this type can
                // still inspect the cause.
                throw new StreamingProfilesException("Could not add streaming profiles targets to PribeVo Pro", e);
            }
        }

        public async Task<UpdateAudioManagerTargetsReplyV1> UpdateTargetAsync(UpdateAudioManagerTargetsRequestV1 request, CancellationToken cancellationToken)
        {
            try
            {
                var requester = _userClient.GetRequester<IAudioManagerTargetsRequestsChannelV1, UpdateAudioManagerTargetsRequestV1, UpdateAudioManagerTargetsReplyV1>();
                return await requester.RequestAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                // Every method ends the same way, so callers only ever need to catch this one
                // exception type.
                throw new StreamingProfilesException("Could not update streaming profiles targets in PribeVo Pro", e);
            }
        }
    }
}
