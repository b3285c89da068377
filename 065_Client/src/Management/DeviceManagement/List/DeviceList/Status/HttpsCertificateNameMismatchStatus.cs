/*
 * A status that ties one device to fixed resource strings for an HTTPS certificate name mismatch.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
    internal sealed class HttpsCertificateNameMismatchStatus : ViewModelBase, IStatusViewModel
    {
        public HttpsCertificateNameMismatchStatus(DeviceViewModel deviceViewModel)
        {
	        DeviceViewModel = deviceViewModel;
        }

        public DeviceViewModel DeviceViewModel { get; }

        /// <summary>
        /// Both texts are read again from Resources on every get. The device cannot be changed
        /// after construction.
        /// </summary>
        public string Description => Resources.Device_HttpsCertificateNameMismatch;

        public string ExtendedDescription => Resources.Device_HttpsCertificateNameMismatchTooltip;
    }
}
