/*
 * Supplies the icons and labels a status view uses to show a service's state: one icon per state,
 * an application icon, maintenance icons and state texts.
 */
using System.Drawing;

namespace ServiceControl.UI.Status
{
    public interface IStatusResourceProvider
    {
        Icon ServiceNoStateIcon { get; }
        Icon ServiceStoppedIcon { get; }
        Icon ServiceStartPendingIcon { get; }
        Icon ServiceStopPendingIcon { get; }
        Icon ServiceRunningIcon { get; }
        Icon ServiceControlIcon { get; }
        /// <summary>
        /// An array rather than a single icon; its length and order come from the implementation.
        /// </summary>
        Icon[] ServiceMaintenanceIcons { get; }
        string StoppingText { get; }
        string StoppedText { get; }
        string RunningText { get; }
        string StartingText { get; }
    }
}
