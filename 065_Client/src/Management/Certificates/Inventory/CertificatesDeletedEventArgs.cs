namespace Client.Management.Certificates.Inventory
{
    using System;
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// Published when certificates have been deleted from devices, so open certificate lists drop them.
    /// </summary>
    public class CertificatesDeletedEventArgs : EventArgs
    {
        public CertificatesDeletedEventArgs(IReadOnlyList<CertificateIdDto> deletedCertificates)
        {
            DeletedCertificates = deletedCertificates;
        }

        /// <summary>
        /// Gets the ids of the deleted certificates.
        /// </summary>
        public IReadOnlyList<CertificateIdDto> DeletedCertificates { get; }
    }
}
