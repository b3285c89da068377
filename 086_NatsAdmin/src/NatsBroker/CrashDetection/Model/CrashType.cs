/*
 * Two kinds of broker crash, labelled OnStart and OnExecution.
 */
namespace NatsAdmin.NatsBroker.CrashDetection.Model
{
    public enum CrashType
    {
        OnStart,
        OnExecution
    }
}
