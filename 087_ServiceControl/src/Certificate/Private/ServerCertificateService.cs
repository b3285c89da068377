namespace ServiceControl.Certificate.Private
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using CA.Core.ApplicationSettings;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Generators;
    using Org.BouncyCastle.Crypto.Operators;
    using Org.BouncyCastle.Math;
    using Org.BouncyCastle.Pkcs;
    using Org.BouncyCastle.Security;
    using Org.BouncyCastle.Utilities;
    using Org.BouncyCastle.X509;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Keeps the server certificate, chain and private key, as ServerCertificate.pfx in the Certificates folder of
    /// the server's application folder, where the server reads it at start.
    /// </summary>
    internal class ServerCertificateService : IServerCertificateService
    {
        private const string CertificatesFolderName = "Certificates";
        private const string CertificateFileName = "ServerCertificate.pfx";
        private const int MinimumRsaKeySize = 2048;
        private static readonly TimeSpan DefaultValidity = TimeSpan.FromDays(5 * 365);

        private readonly ILocations locations;

        public ServerCertificateService(ILocations locations)
        {
            this.locations = locations;
        }

        private string CertificatesFolderPath => Path.Combine(locations.UnversionedServerApplicationPath, CertificatesFolderName);

        private string CertificateFilePath => Path.Combine(CertificatesFolderPath, CertificateFileName);

        public bool ServerCertificateFolderExist() => Directory.Exists(CertificatesFolderPath);

        public CertificateOperationResult TryGetServerCertificates(out X509Certificate2Collection certificates)
        {
            certificates = null;
            if (!File.Exists(CertificateFilePath))
            {
                return CertificateOperationResult.PathNotFound;
            }

            try
            {
                var collection = new X509Certificate2Collection();
                collection.Import(CertificateFilePath, string.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet);
                certificates = collection;
                return CertificateOperationResult.Success;
            }
            catch (CryptographicException e)
            {
                Log.Warn("Could not read the server certificate: {0}", e.Message);
                return CertificateOperationResult.Unknown;
            }
        }

        /// <summary>
        /// The leaf (the certificate with the private key) must be valid now and have an RSA key of at least 2048
        /// bits; the whole chain then replaces the stored one.
        /// </summary>
        public CertificateOperationResult TryImportCertificates(X509Certificate2Collection certificates)
        {
            var leaf = CertificateHelper.GetLeafCertificate(certificates);
            if (leaf == null || !leaf.HasPrivateKey)
            {
                return CertificateOperationResult.Unknown;
            }

            if (CertificateHelper.IsCertificateExpired(leaf))
            {
                return CertificateOperationResult.ExpiredCertificate;
            }

            if (CertificateHelper.IsCertificateNotYetValid(leaf))
            {
                return CertificateOperationResult.NotYetValidCertificate;
            }

            using (var rsa = leaf.GetRSAPrivateKey())
            {
                if (rsa == null || rsa.KeySize < MinimumRsaKeySize)
                {
                    return CertificateOperationResult.WeakRsaPrivateKey;
                }
            }

            return TryWrite(certificates.Export(X509ContentType.Pkcs12, string.Empty), CertificateFilePath);
        }

        public CertificateOperationResult TryExportServerCertificateAsPfx(string filePath, bool includePrivateKey)
        {
            var result = TryGetServerCertificates(out var certificates);
            if (result != CertificateOperationResult.Success)
            {
                return result;
            }

            if (!includePrivateKey)
            {
                var publicOnly = new X509Certificate2Collection();
                foreach (var certificate in certificates)
                {
                    publicOnly.Add(new X509Certificate2(certificate.RawData));
                }

                certificates = publicOnly;
            }

            return TryWrite(certificates.Export(X509ContentType.Pkcs12, string.Empty), filePath);
        }

        /// <summary>
        /// A self-signed certificate for this computer's name (RSA 2048, SHA-256, server authentication), made with
        /// BouncyCastle as the PEM import is.
        /// </summary>
        public CertificateOperationResult TryGenerateNewAndImportDefaultRemotingCertificate()
        {
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, MinimumRsaKeySize));
            var keyPair = keyGenerator.GenerateKeyPair();

            var name = new X509Name("CN=" + Environment.MachineName);
            var now = DateTime.UtcNow;
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.One.ShiftLeft(127), random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(now.AddDays(-1));
            generator.SetNotAfter(now.Add(DefaultValidity));
            generator.SetPublicKey(keyPair.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.id_kp_serverAuth));
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(new GeneralName(GeneralName.DnsName, Environment.MachineName)));
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("server", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, Array.Empty<char>(), random);
                var collection = new X509Certificate2Collection();
                collection.Import(stream.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
                return TryImportCertificates(collection);
            }
        }

        private CertificateOperationResult TryWrite(byte[] pfx, string filePath)
        {
            try
            {
                var folder = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.WriteAllBytes(filePath, pfx);
                return CertificateOperationResult.Success;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn("Could not write {0}: {1}", filePath, e.Message);
                return CertificateOperationResult.PathNotFound;
            }
        }
    }
}
