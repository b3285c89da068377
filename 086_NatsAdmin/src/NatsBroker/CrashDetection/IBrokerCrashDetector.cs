/*
 * Declares an async crash check given a context string and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.NatsBroker.CrashDetection
{
    public interface IBrokerCrashDetector
    {
        Task CheckForCrashAsync(string crashDetectionContext, CancellationToken ct);
    }
}
