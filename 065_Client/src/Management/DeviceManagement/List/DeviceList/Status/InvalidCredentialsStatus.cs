/*
 * A status that ties one device to fixed resource strings asking for a password to be entered.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class InvalidCredentialsStatus : ViewModelBase, IStatusViewModel
	{

		#region Constructors

		public InvalidCredentialsStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter is private and is used only by the constructor, so the device stays fixed
		/// after construction.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; private set; }

		// <inheritdoc />
		public string Description => Resources.DeviceStatus_EnterPassword;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_EnterNewCredentials;

		#endregion
	}
}
