/*
 * Immutable holder for the devices, certificate file paths and certificate type given to its
 * constructor, which stores each reference as passed, with no null or emptiness check.
 */
using System.Collections.Generic;
using CA.Core.Properties;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Install
{
    public class CertificatePasswordDialogParameters
    {
        public CertificatePasswordDialogParameters(IReadOnlyList<DeviceViewModel> validDevices, IReadOnlyList<string> certificateFilePaths, CertificateTypeDto certificateType)
        {
            ValidDevices = validDevices;
            CertificateFilePaths = certificateFilePaths;
            CertificateType = certificateType;
        }

        /// <summary>
        /// This is the caller's list instance, so any later change the caller makes to that list
        /// shows here too.
        /// </summary>
        public IReadOnlyList<DeviceViewModel> ValidDevices { get; }
        public IReadOnlyList<string> CertificateFilePaths { get; }
        public CertificateTypeDto CertificateType { get; }
    }
}
