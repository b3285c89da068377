#if NETFRAMEWORK
namespace ServiceControl.Certificate
{
    using System;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// net48: X509Certificate2Collection is not IEnumerable&lt;X509Certificate2&gt; there (it is in .NET Core), so the
    /// sequence calls of CertificateHelper go through these.
    /// </summary>
    internal static class X509Certificate2CollectionExtensions
    {
        public static bool IsEmpty(this X509Certificate2Collection certificates) => certificates.Count == 0;

        public static X509Certificate2 FirstOrDefault(this X509Certificate2Collection certificates) =>
            certificates.Cast<X509Certificate2>().FirstOrDefault();

        public static X509Certificate2 FirstOrDefault(this X509Certificate2Collection certificates, Func<X509Certificate2, bool> predicate) =>
            certificates.Cast<X509Certificate2>().FirstOrDefault(predicate);
    }
}
#endif
