using System;
using System.IO;

namespace CA.Core.Components.Security
{
    /// <summary>
    /// The parts of a component package: the signature, the signing certificate chain (DER bytes, null when the
    /// package is unsigned) and the signed component archive, opened on demand.
    /// </summary>
    public class ComponentContent
    {
        private readonly Func<Stream> openComponentZipFile;

        public ComponentContent(byte[] signature, byte[] leafCertificate, byte[] intermediateCertificate,
            byte[] rootCertificate, Func<Stream> openComponentZipFile)
        {
            Signature = signature;
            LeafCertificate = leafCertificate;
            IntermediateCertificate = intermediateCertificate;
            RootCertificate = rootCertificate;
            this.openComponentZipFile = openComponentZipFile ?? throw new ArgumentNullException(nameof(openComponentZipFile));
        }

        public byte[] Signature { get; }

        public byte[] LeafCertificate { get; }

        public byte[] IntermediateCertificate { get; }

        public byte[] RootCertificate { get; }

        /// <summary>
        /// A new stream over the signed component archive; the caller disposes it.
        /// </summary>
        public Stream CreateComponentZipFileStream() => openComponentZipFile();
    }
}
