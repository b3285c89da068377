/*
 * Chains a certificate install: paths from GetFilePaths, with the valid devices and the
 * certificate type, go into GetCertificatesWithoutIssue, whose view models then go into
 * ShowInstallDialog. Every step shares the same view service and owner view model.
 */
using Telvonex.UI.Mvvm;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Commands
{
    public interface IInstallCertificateService
    {
        IReadOnlyList<string> GetFilePaths(IViewService viewService, IViewModelBase owner, CertificateTypeDto certificateType);

        IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(
            IViewService viewService,
            IViewModelBase owner,
            IReadOnlyList<DeviceViewModel> validDevices,
            IReadOnlyList<string> filePaths,
            CertificateTypeDto certificateType);

        /// <summary>
        /// The result is a nullable bool, so callers must handle null as well as true and false.
        /// </summary>
        bool? ShowInstallDialog(
            IViewService viewService,
            IViewModelBase owner,
            IReadOnlyList<PreInstallCertificateViewModel> certificatesWithoutIssue);
    }
}
