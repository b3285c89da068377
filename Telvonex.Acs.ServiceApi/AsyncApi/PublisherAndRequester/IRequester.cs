using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester
{
    public interface IRequester<TChannel, in TRequest, TReply>
    {
        Task<TReply> RequestAsync(TRequest request, CancellationToken ct = default);
    }
}
