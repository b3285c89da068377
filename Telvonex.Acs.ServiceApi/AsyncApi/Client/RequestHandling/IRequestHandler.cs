using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling
{
    public interface IRequestHandler<TChannel, in TRequest, TReply>
    {
        Task<TReply> HandleRequestAsync(TRequest request, CancellationToken ct);
    }
}
