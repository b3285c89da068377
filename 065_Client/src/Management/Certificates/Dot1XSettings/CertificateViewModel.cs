namespace Client.Management.Certificates.Dot1XSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Client.Properties;

    using JetBrains.Annotations;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// One certificate row that may stand for the same certificate on several servers, holding one
    /// entry for each server.
    /// </summary>
    public class CertificateViewModel : ViewModelBase
    {
        private readonly IReadOnlyList<Dot1XCertificateDto> certificateDtos;

        /// <summary>
        /// The list must not be empty: First throws otherwise, and the subject shown is taken from
        /// the first entry.
        /// </summary>
        public CertificateViewModel([NotNull] IReadOnlyList<Dot1XCertificateDto> certificateDtos)
        {
            this.certificateDtos = certificateDtos;

            var certificateDto = this.certificateDtos.First();
            var issuedTo = string.IsNullOrWhiteSpace(certificateDto.Subject)
                               ? Resources.CertificateManagement_Unspecified
                               : certificateDto.Subject;
            this.IssuedTo = issuedTo;
        }

        public event EventHandler<EventArgs> IsCheckedChanged;

        public string IssuedTo
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsChecked
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
                // Raised on every set, even when the value did not change.
                this.IsCheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gives the certificate's ID on the given server. First throws if the list has no entry
        /// for that server.
        /// </summary>
        public int GetCertificateId([NotNull] ServerId serverId)
        {
            return this.certificateDtos.First(cert => cert.ServerId == (Guid)serverId).Id;
        }
    }
}
