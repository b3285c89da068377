/*
 * A status that ties one device to fixed resource strings for HTTP being unavailable.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class InvalidHttpStatus : ViewModelBase, IStatusViewModel
	{
		public InvalidHttpStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}


		#region Properties

		/// <summary>
		/// This is set once in the constructor. Both texts are re-read from Resources on every get.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; }

		// <inheritdoc />
		public string Description => Resources.DeviceStatus_HTTP_Unavailable;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_AllowHttps;

		#endregion
	}
}
