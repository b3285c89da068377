/*
 * A status that ties one device to fixed resource strings for a device not reachable over its set
 * hostname.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class NotConnectableOverSetHostnameStatus : ViewModelBase, IStatusViewModel
	{
		public NotConnectableOverSetHostnameStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}


		#region Properties

		/// <summary>
		/// This is set once in the constructor. Both texts are re-read from Resources on each get.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; }

		// <inheritdoc />
		public string Description => Resources.DeviceStatus_NotConnectableOverSetHostname;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_NotConnectableOverSetHostname;

		#endregion
	}
}
