/*
 * Bundles the valid devices, certificate file paths and certificate type that
 * CertificatePasswordDialogViewModel copies into its own fields on construction. The values are
 * stored as given, with no null or empty checks.
 */
using System.Collections.Generic;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Install
{
    public class CertificatePasswordDialogParameters
    {
        public CertificatePasswordDialogParameters(
            IReadOnlyList<DeviceViewModel> validDevices,
            IReadOnlyList<string> certificateFilePaths,
            CertificateTypeDto certificateType)
        {
            ValidDevices = validDevices;
            CertificateFilePaths = certificateFilePaths;
            CertificateType = certificateType;
        }

        public IReadOnlyList<DeviceViewModel> ValidDevices { get; }
        public IReadOnlyList<string> CertificateFilePaths { get; }
        public CertificateTypeDto CertificateType { get; }
    }
}
