/*
 * Bundles the certificate ids and the candidate devices that are handed to the install selection
 * dialog.
 */
namespace Client.Management.Certificate.Management.Install
{
    using System.Collections.Generic;

    public class InstallParameters
    {
        public InstallParameters(IEnumerable<int> certificates, IEnumerable<DeviceViewModel> devices)
        {
            this.Certificates = certificates;
            this.Devices = devices;
        }

        public IEnumerable<int> Certificates { get; }

        public IEnumerable<DeviceViewModel> Devices { get; }
    }
}
