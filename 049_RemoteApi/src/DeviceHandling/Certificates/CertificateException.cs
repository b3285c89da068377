namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System;

    /// <summary>
    /// Certificate Exception.
    /// </summary>
    [Serializable]
    public class CertificateException : Exception
    {
        /// <summary>
        /// Intialize a new instance of <see cref="CertificateException"/>.
        /// </summary>
        public CertificateException() : base() { }

        /// <summary>
        /// Intialize a new instance of <see cref="CertificateException"/>.
        /// </summary>
        public CertificateException(string message) : base(message) { }
    }
}
