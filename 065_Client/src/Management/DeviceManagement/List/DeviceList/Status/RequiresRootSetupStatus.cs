/*
 * A status that ties one device to fixed resource strings for a device that needs its root setup.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class RequiresRootSetupStatus : ViewModelBase, IStatusViewModel
	{
		public RequiresRootSetupStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}


		#region Properties

		/// <summary>
		/// This is set once in the constructor. Both texts are re-read from Resources on every get.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; }

		// <inheritdoc />
		public string Description => Resources.Device_StatusDescription_RequiresRootSetup;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_RequiresRootSetup;

		#endregion
	}
}
