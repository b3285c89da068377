using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Channel
{
    public interface IMessageHandler<TChannel, in TMessage>
    {
        Task HandleMessageAsync(TMessage message, CancellationToken ct);
    }
}
