/*
 * A status that ties one device to fixed resource strings for an expired HTTPS certificate
 * authority.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
    internal sealed class HttpsCertificateAuthorityExpiredStatus : ViewModelBase, IStatusViewModel
    {
        public HttpsCertificateAuthorityExpiredStatus(DeviceViewModel deviceViewModel)
        {
            DeviceViewModel = deviceViewModel;
        }

        public DeviceViewModel DeviceViewModel { get; }

        /// <summary>
        /// Both texts are re-read from Resources on every get, and the device reference is fixed at
        /// construction.
        /// </summary>
        public string Description => Resources.Device_HttpsCertificateAuthorityExpired;

        public string ExtendedDescription => Resources.Device_HttpsCertificateAuthorityExpiredTooltip;
    }
}
