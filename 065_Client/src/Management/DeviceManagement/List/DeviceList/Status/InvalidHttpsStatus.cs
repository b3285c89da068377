/*
 * A status that ties one device to fixed resource strings for HTTPS being unavailable.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class InvalidHttpsStatus : ViewModelBase, IStatusViewModel
	{
		public InvalidHttpsStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}


		#region Properties

		/// <summary>
		/// This is set once in the constructor. Both texts are re-read from Resources on every get.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; }

		// <inheritdoc />
		public string Description => Resources.DeviceStatus_HTTPS_Unavailable;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_AllowHttp;

		#endregion
	}
}
