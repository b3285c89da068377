/*
 * Extends the long-running service contract with a method to request a crash scan.
 */
using NatsAdmin.Common;

namespace NatsAdmin.NatsBroker.CrashDetection
{
    public interface INatsBrokerCrashDetectionService : ILongRunningService
    {
        void TriggerCrashScan();
    }
}
