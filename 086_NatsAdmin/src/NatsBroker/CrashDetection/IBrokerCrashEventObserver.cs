/*
 * Declares a callback through which a BrokerCrashEvent is passed to observers.
 */
using NatsAdmin.NatsBroker.CrashDetection.Model;

namespace NatsAdmin.NatsBroker.CrashDetection;

public interface IBrokerCrashEventObserver
{
    void HandleBrokerCrashEvent(BrokerCrashEvent brokerCrashEvent);
}
