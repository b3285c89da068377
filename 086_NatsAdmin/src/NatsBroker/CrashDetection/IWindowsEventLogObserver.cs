/*
 * Declares paired calls to start and stop notifying broker crash event observers.
 */
namespace NatsAdmin.NatsBroker.CrashDetection;

public interface IWindowsEventLogObserver
{
    void StartNotifyingBrokerCrashEventObservers();
    void StopNotifyingBrokerCrashEventObservers();
}
