/*
 * Provides a token that is cancelled only after every linked token has been cancelled, or when
 * Cancel is called directly; each linked token's callback re-checks all of them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Client.Common;

public sealed class AndLinkedCancellationTokenSource : IDisposable
{
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private readonly IDictionary<CancellationToken, CancellationTokenRegistration>  registrations = new ConcurrentDictionary<CancellationToken, CancellationTokenRegistration>();

    public AndLinkedCancellationTokenSource(params CancellationToken[] tokens)
    {
        // All tokens are added before any is registered, because Register runs the callback at
        // once for an already cancelled token and the check must see the full set. A duplicate
        // token makes Add throw.
        foreach (var token in tokens)
        {
            registrations.Add(token, default(CancellationTokenRegistration));
        }

        foreach (var token in tokens)
        {
            registrations[token] = token.Register(CancelCallback);
        }
    }
    
    public CancellationToken Token => cts.Token;

    public void Cancel()
    {
        cts.Cancel();
    }

    public void Dispose()
    {
        var regs = registrations.Values.ToList();
        registrations.Clear();

        foreach (var registration in regs)
        {
            registration.Dispose();
        }

        cts?.Dispose();
    }
    
    private void CancelCallback()
    {
        if (registrations.All(t => t.Key.IsCancellationRequested))
        {
            cts.Cancel();
        }
    }
}
