using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using TimeoutException = System.TimeoutException;

namespace NatsAdmin.OS;

/// <summary>
/// This class is used to get and control the state of a service using <see cref="ServiceController" />.
/// </summary>
public class ServiceControllerService : IServiceControllerService
{
    /// <summary>
    /// Upper bound for the sc.exe call in SendParamChangeControlSignal; past it a TimeoutException
    /// is thrown.
    /// </summary>
    private static readonly TimeSpan ServiceControllerTimeout = TimeSpan.FromSeconds(10);
    private readonly ILogger<ServiceControllerService> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceControllerService" /> class.
    /// </summary>
    /// <param name="logger">The logger to use.</param>
    public ServiceControllerService(ILogger<ServiceControllerService> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Waits indefinitely until the service with <paramref name="serviceName" /> is installed.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    /// <param name="ct">
    /// The cancellation token that can be used to abort the wait early.
    /// </param>
    public async Task WaitUntilServiceIsInstalledAsync(
        string serviceName,
        CancellationToken ct)
    {
        // Four polls per second; the wait has no upper bound, so only the token ends it early.
        TimeSpan pollingInterval = TimeSpan.FromMilliseconds(250);
        using ServiceController sc = new(serviceName);

        // Ends only by break once the status can be read, or by the cancellation rethrown from the
        // delay.
        while (true)
        {
            try
            {
                // Refresh drops cached state so a service installed after construction is seen on
                // this pass.
                sc.Refresh();
                // Reading Status is the actual probe: it throws while the service is not
                // installed, which sends control to the catches.
                _ = sc.Status;
                logger.LogInformation("The service '{ServiceName}' is installed.", serviceName);
                break; // Success, the service is installed.
            }
            catch (Win32Exception)
            {
                // Either the service key does not exist or the user does
                // not have permission to read it.
                // Pass through to retry.
            }
            catch (InvalidOperationException)
            {
                // Under some circumstances (e.g. when the backing registry key doesn't yet exist)
                // the communication with the service controller will fail with an exception.
                // Pass through to retry.
            }

            // Kept apart from the probe so that only cancellation of the delay, never a probe
            // failure, leaves the loop with an exception.
            try
            {
                await Task.Delay(pollingInterval, ct);
            }
            catch (OperationCanceledException)
            {
                logger.LogInformation(
                    "Cancellation while waiting for the service '{ServiceName}' to be installed.",
                    serviceName);
                // Rethrown so callers see the cancellation instead of a silent return that would
                // look like success.
                throw;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the service with <paramref name="serviceName" /> is stopped.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    /// <returns>
    /// A value indicating whether the service with <paramref name="serviceName" /> is stopped.
    /// </returns>
    /// <exception cref="InvalidOperationException">The service does not exist as an installed service.</exception>
    public bool ServiceIsStopped(string serviceName)
    {
        using ServiceController controller = new(serviceName);
        return controller.Status == ServiceControllerStatus.Stopped;
    }

    /// <summary>
    /// StartPending counts too, so a service that has not finished starting is already reported as
    /// up.
    /// </summary>
    public bool ServiceIsStartingOrRunning(string serviceName)
    {
        using ServiceController controller = new(serviceName);
        return controller.Status is ServiceControllerStatus.Running or ServiceControllerStatus.StartPending;
    }

    /// <summary>
    /// Sends a param change control signal to the service with <paramref name="serviceName" />.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    /// <returns>
    /// <see langword="true" /> if the service successfully handled the signal,
    /// <see langword="false" /> otherwise.
    /// </returns>
    /// <exception cref="TimeoutException">
    /// If the param change control signal command took longer than <see cref="ServiceControllerTimeout" />.
    /// </exception>
    public bool SendParamChangeControlSignal(string serviceName)
    {
        string pathToScExe = Path.Combine(Environment.SystemDirectory, "sc.exe");

        // Built only for the debug log; the process gets its arguments from ArgumentList below,
        // which quotes each item itself.
        string argumentsToScExe = $"control \"{serviceName}\" paramchange";
        ProcessStartInfo startInfo = new()
        {
            FileName = pathToScExe,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        startInfo.ArgumentList.Add("control");
        // A null name becomes an empty argument, so sc.exe reports the failure through its exit
        // code.
        startInfo.ArgumentList.Add(serviceName ?? string.Empty);
        startInfo.ArgumentList.Add("paramchange");

        logger.LogDebug(
            "Sending param change by calling '{pathToScExe}' with arguments '{argumentsToScExe}'",
            pathToScExe,
            argumentsToScExe);

        using Process process = new();
        process.StartInfo = startInfo;
        process.Start();

        // The int cast holds because the timeout is 10000 milliseconds, far below int.MaxValue.
        if (!process.WaitForExit((int)ServiceControllerTimeout.TotalMilliseconds))
        {
            logger.LogWarning(
                "Sending param change to \"{serviceName}\" took more than {timeout}",
                serviceName,
                ServiceControllerTimeout);
            // The sc.exe process is not killed here; only the wait is given up.
            throw new TimeoutException($"Sending param change to \"{serviceName}\" took more than {ServiceControllerTimeout}.");
        }

        // Any nonzero exit code, whether the service is missing or refuses the control, ends as
        // false rather than an exception.
        if (process.ExitCode != 0)
        {
            logger.LogWarning(
                "Sending param change to \"{serviceName}\" failed with exit code {exitCode}",
                serviceName,
                process.ExitCode);
            return false;
        }

        logger.LogDebug("Sending param change to \"{serviceName}\" succeeded.", serviceName);

        return true;
    }
}
