using System;
using System.IO;
using System.IO.Compression;
using Telvonex.Core.Logging;

namespace CA.Core.Components.Security.Private
{
    /// <summary>
    /// A component file is a zip package. A signed package holds the component archive, its signature and the
    /// signing certificate chain (DER) as the entries named below; any other package is unsigned and is itself
    /// the component archive.
    /// </summary>
    internal class ComponentContentFactory : IComponentContentFactory
    {
        private const string ComponentArchiveEntry = "component.zip";
        private const string SignatureEntry = "component.zip.sig";
        private const string LeafCertificateEntry = "certificates/leaf.der";
        private const string IntermediateCertificateEntry = "certificates/intermediate.der";
        private const string RootCertificateEntry = "certificates/root.der";

        public ComponentContent TryCreate(string componentPath)
        {
            try
            {
                using (var package = ZipFile.OpenRead(componentPath))
                {
                    var signature = ReadEntry(package, SignatureEntry);
                    var leafCertificate = ReadEntry(package, LeafCertificateEntry);
                    if (signature == null || leafCertificate == null || package.GetEntry(ComponentArchiveEntry) == null)
                    {
                        return new ComponentContent(null, null, null, null, () => File.OpenRead(componentPath));
                    }

                    return new ComponentContent(signature, leafCertificate,
                        ReadEntry(package, IntermediateCertificateEntry), ReadEntry(package, RootCertificateEntry),
                        () => OpenComponentArchive(componentPath));
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Log.Warn("Component file {0} can't be read: {1}", componentPath, e.Message);
                return null;
            }
        }

        private static byte[] ReadEntry(ZipArchive package, string entryName)
        {
            var entry = package.GetEntry(entryName);
            if (entry == null)
            {
                return null;
            }

            using (var stream = entry.Open())
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        /// <summary>
        /// The component archive entry, copied out of the package so the package file is closed again.
        /// </summary>
        private static Stream OpenComponentArchive(string componentPath)
        {
            using (var package = ZipFile.OpenRead(componentPath))
            {
                return new MemoryStream(ReadEntry(package, ComponentArchiveEntry));
            }
        }
    }
}
