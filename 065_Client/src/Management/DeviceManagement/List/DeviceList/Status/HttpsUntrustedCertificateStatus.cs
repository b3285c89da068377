/*
 * A status that ties one device to fixed resource strings for an untrusted HTTPS certificate.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
	internal sealed class HttpsUntrustedCertificateStatus : ViewModelBase, IStatusViewModel
	{
		public HttpsUntrustedCertificateStatus(DeviceViewModel deviceViewModel)
		{
			DeviceViewModel = deviceViewModel;
		}


		#region Properties

		/// <summary>
		/// This is set only in the constructor. Both texts below are re-read from Resources on each
		/// get.
		/// </summary>
		public DeviceViewModel DeviceViewModel { get; }

		// <inheritdoc />
		public string Description => Resources.Device_HttpsCertificateNotTrusted;

		// <inheritdoc />
		public string ExtendedDescription => Resources.Device_HttpsCertificateNotTrustedTooltip;

		#endregion
	}
}
