using CA.Core.Lifecycle;

namespace CA.Core.Diagnostics
{
    /// <summary>
    /// Logs the program's resource use while it runs (ResourceMonitor); Stop ends it.
    /// </summary>
    public interface IResourceMonitor : IStoppableService
    {
        /// <summary>
        /// Starts the sampling; with WMI monitoring disabled the machine's processor load is left out.
        /// </summary>
        void Start(bool wmiMonitoringDisabled);
    }
}
