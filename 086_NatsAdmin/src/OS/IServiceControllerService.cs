/*
 * Declares OS service operations by service name: waiting asynchronously for installation,
 * querying stopped or starting-or-running state, and sending a parameter-change control signal.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NatsAdmin.OS;

public interface IServiceControllerService
{
    Task WaitUntilServiceIsInstalledAsync(string serviceName, CancellationToken ct);
    bool ServiceIsStopped(string serviceName);
    bool ServiceIsStartingOrRunning(string serviceName);
    bool SendParamChangeControlSignal(string serviceName);
}
