/*
 * Creates a CertificateViewModel for one DTO by wrapping that DTO in a single-element list and
 * handing the list to the injected provider delegate.
 */
using System;
using System.Collections.Generic;
using Client.Management.Certificates.Inventory;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private;

internal class ViewModelFactory : IViewModelFactory
{
    private readonly Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateViewModelProvider;

    public ViewModelFactory(Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateViewModelProvider)
    {
        this.certificateViewModelProvider = certificateViewModelProvider;
    }
    
    public CertificateViewModel CreateCertificateViewModel(DeviceCertificateDto certificateDto)
    {
        // The single-element list meets CertificateViewModel's need for a non-empty list, and that
        // DTO becomes its first DTO.
        return this.certificateViewModelProvider(new List<DeviceCertificateDto>{certificateDto});
    }
}
