using System.Collections.Generic;

using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;

using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    /// <summary>
    /// Define a state of the wizard steps.
    /// </summary>
    public class WizardState
    {
        /// <summary>
        /// Shared state that all wizard pages read and fill in. Only ValidDevices is set at
        /// construction, and the other properties stay null until some page assigns them.
        /// </summary>
        public WizardState(IList<DeviceViewModel> validDevices)
        {
            ValidDevices = validDevices;
        }

        /// <summary>
        /// Gets valid devices.
        /// </summary>
        public IList<DeviceViewModel> ValidDevices { get; }

        /// <summary>
        /// Gets or sets CA settings.
        /// </summary>
        public IReadOnlyList<CASettingsGetDto> CASettings { get; set; }

        /// <summary>
        /// Gets or sets dot1x settings.
        /// </summary>
        public IReadOnlyList<Dot1XSettingsDto> Dot1XSettings { get; set; }

        /// <summary>
        /// Gets or sets CA password.
        /// </summary>
        public string CAPassword { get; set; }

        /// <summary>
        /// Gets or sets certificate operation type.
        /// </summary>
        public CertificateOperationType CertificateOperationType { get; set; }

        /// <summary>
        /// Gets or sets certificate wizard type.
        /// </summary>
        public CertificateWizardType CertificateWizardType { get; set; }

        /// <summary>
        /// Gets or sets loaded certificates.
        /// </summary>
        public IReadOnlyList<PreInstallCertificateViewModel> LoadedCertificates { get; set; }
    }
}
