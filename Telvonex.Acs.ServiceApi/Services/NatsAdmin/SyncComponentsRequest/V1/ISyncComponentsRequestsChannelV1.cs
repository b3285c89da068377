using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1
{
    /// <summary>
    /// Requests to NatsAdmin: bring the broker's users in line with the installed components.
    /// </summary>
    [Channel("components.nats.administration.syncComponents.v1")]
    public interface ISyncComponentsRequestsChannelV1 : IChannel
    {
    }
}
