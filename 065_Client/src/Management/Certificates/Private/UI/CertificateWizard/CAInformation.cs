namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    /// <summary>
    /// Defines a certificate authority information.
    /// </summary>
    public class CAInformation
    {
        public CAInformation(int validDays, bool isCASet)
        {
            this.ValidDays = validDays;
            this.IsCASet = isCASet;
        }

        /// <summary>
        /// Gets issued by name.
        /// </summary>
        public string IssuedBy
        {
            // A fixed display name, not read from any certificate.
            get { return "Contoso Device Manager root certificate"; }
        }

        /// <summary>
        /// Gets valid days.
        /// </summary>
        public int ValidDays { get; set; }

        /// <summary>
        /// Gets if CA is set.
        /// </summary>
        public bool IsCASet { get; set; }
    }
}
