/*
 * Supplies the admin UI with the service status icons and tooltip texts from this application's
 * resources.
 */
namespace AcsAdmin.UI.Status
{
	using System.Drawing;

	using Admin.UI.Status;

	using AcsAdmin.Properties;

	public class AcsStatusResourceProvider : IStatusResourceProvider
	{
		public Icon ServiceRunningIcon => Resources.ServiceRunning;

		public Icon ServiceStartPendingIcon => Resources.ServiceStartPending;

		public Icon ServiceStoppedIcon => Resources.ServiceStopped;

		public Icon ServiceIcon => Resources.Service;

		/// <summary>
		/// Builds a new four-icon array on every read, ordered by the resource numbers 01 to 04.
		/// </summary>
		public Icon[] ServiceMaintenanceIcons => new[] { Resources.ServiceMaintenance01, Resources.ServiceMaintenance02, Resources.ServiceMaintenance03, Resources.ServiceMaintenance04 };

		public string RunningText => Resources.ToolTip_Running;

		public string StartingText => Resources.ToolTip_Starting;

		public string StoppingText => Resources.ToolTip_Stopping;

		public string StoppedText => Resources.ToolTip_Stopped;
	}
}
