/*
 * Event data that carries one certificate id string, set at construction and read-only after that.
 */
using System;

namespace Admin.Components.StatusReceiving {
    public class CertificateIdEventArgs : EventArgs {
        public CertificateIdEventArgs(string certificateId) {
            CertificateId = certificateId;
        }

        public string CertificateId { get; }
    }
}
