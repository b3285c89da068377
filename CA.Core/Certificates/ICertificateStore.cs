namespace CA.Core.Certificates
{
    /// <summary>The machine's certificate store as far as the product's own certificate authorities go.</summary>
    public interface ICertificateStore
    {
        /// <summary>
        /// Removes the product's certificate authorities; false (with the reason in details) when the store
        /// can't be changed.
        /// </summary>
        bool TryRemoveCertificateAuthorities(out string details);
    }
}
