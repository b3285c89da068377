namespace EdgeHostComponent.Services
{
    /// <summary>
    /// Interface for edge host management service
    /// </summary>
    public interface IEdgeHostManagementService
    {
        /// <summary>
        /// Reinstalls the edge host configuration and restarts necessary services
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        Task ReinstallEdgeHostAsync(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Interface for PowerShell process wrapper
    /// </summary>
    public interface IPowerShellProcessWrapper
    {
        /// <summary>
        /// Runs the reinstall as a PowerShell process; the management service makes the call
        /// through this wrapper.
        /// </summary>
        Task ReinstallEdgeHostAsync(CancellationToken ct);
    }
}
