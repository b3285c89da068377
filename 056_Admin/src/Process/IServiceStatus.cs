using System;
using System.ServiceProcess;
using Admin.Components.StatusReceiving;

namespace Admin.Process
{
    /// <summary>
    /// CurrentStatus is refreshed once a second on the UI thread, and StatusChanged is raised only
    /// when it differs. A service that cannot be found reads as Stopped.
    /// </summary>
    public interface IServiceStatus
    {
        /// <summary>
        /// Status has changed.
        /// </summary>
        event EventHandler StatusChanged;

        /// <summary>
        /// Upgrade status has changed.
        /// </summary>
        event EventHandler UpgradeStatusChanged;

        /// <summary>
        /// Incoming ports are blocked.
        /// </summary>
        event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;

        /// <summary>
        /// There is a problem with a plugin.
        /// </summary>
        event EventHandler<InstalledPluginFaultedStateEventArgs> InstalledPluginFaultedStateOccured;

        /// <summary>
        /// Gets the current status.
        /// </summary>
        ServiceControllerStatus CurrentStatus { get; }

        /// <summary>
        /// Gets the current upgrade status.
        /// </summary>
        UpgradeStatus CurrentUpgradeStatus { get; }
    }
}
