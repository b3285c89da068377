/*
 * Pairs a CancellationTokenSource with a CancellationChangeToken built from that source's token,
 * so cancelling the source also signals watchers of the change token.
 */
using Microsoft.Extensions.Primitives;

namespace Telvonex.Vehicle.Data.Common.Model;

public class CancellationData
{
    public CancellationData(CancellationTokenSource cancellationTokenSource)
    {
        CancellationTokenSource = cancellationTokenSource;
        CancellationChangeToken = new CancellationChangeToken(cancellationTokenSource.Token);
    }

    public CancellationTokenSource CancellationTokenSource { get; }

    public CancellationChangeToken CancellationChangeToken { get; }
}
