using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester
{
    public interface IPublisher<TChannel, in TMessage>
    {
        Task PublishAsync(TMessage message, CancellationToken ct = default);
    }
}
