/*
 * Declares a scan that returns a single BrokerCrashEvent, named as the latest.
 */
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection
{
    public interface IWindowsEventLogScanner
    {
        BrokerCrashEvent FindLatestBrokerCrashEvent();
    }
}
