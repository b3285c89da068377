/*
 * Offers two certificate install steps: GetFilePaths returns paths, which
 * GetCertificatesWithoutIssue then takes along with the valid devices and the certificate type to
 * build pre-install view models.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private
{
    public interface IInstallCertificateService
    {
        IReadOnlyList<string> GetFilePaths(IViewService viewService, IViewModelBase owner, CertificateTypeDto certificateType);

        IReadOnlyList<PreInstallCertificateViewModel> GetCertificatesWithoutIssue(IViewService viewService, IViewModelBase owner, IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> filePaths, CertificateTypeDto certificateType);
    }
}
