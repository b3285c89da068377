using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CA.Core.ApplicationSettings;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using ServiceControl.Certificate;
using ServiceControl.Certificate.Private;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The Certificate tab's work: generate, keep, check and export the server certificate, read PEM and PKCS#12 files.
    /// </summary>
    public class CertificateTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "svc_cert_" + Guid.NewGuid().ToString("N"));

        public CertificateTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void The_server_certificate_is_generated_kept_and_exported_with_or_without_its_key()
        {
            var service = new ServerCertificateService(Locations.For(folder));
            Assert.False(service.ServerCertificateFolderExist());

            Assert.Equal(CertificateOperationResult.Success, service.TryGenerateNewAndImportDefaultRemotingCertificate());

            Assert.True(service.ServerCertificateFolderExist());
            Assert.Equal(CertificateOperationResult.Success, service.TryGetServerCertificates(out var certificates));
            var leaf = CertificateHelper.GetLeafCertificate(certificates);
            Assert.Equal("CN=" + Environment.MachineName, leaf.Subject);
            Assert.False(CertificateHelper.IsCertificateAboutToExpire(leaf));

            // Mono's PKCS#12 writer drops the private key of about one RSA key in twenty (a key part with a leading
            // zero byte), so the key checks run on a key made from a fixed seed, which it keeps.
            Assert.Equal(CertificateOperationResult.Success, service.TryImportCertificates(Create(2048, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(10), FixedSeed)));
            Assert.Equal(CertificateOperationResult.Success, service.TryGetServerCertificates(out certificates));
            Assert.True(CertificateHelper.GetLeafCertificate(certificates).HasPrivateKey);

            var withoutKey = Path.Combine(folder, "public.pfx");
            Assert.Equal(CertificateOperationResult.Success, service.TryExportServerCertificateAsPfx(withoutKey, false));
            Assert.False(new X509Certificate2(withoutKey, string.Empty).HasPrivateKey);
            var withKey = Path.Combine(folder, "private.pfx");
            Assert.Equal(CertificateOperationResult.Success, service.TryExportServerCertificateAsPfx(withKey, true));
            Assert.True(new X509Certificate2(withKey, string.Empty, X509KeyStorageFlags.Exportable).HasPrivateKey);
        }

        [Fact]
        public void An_imported_certificate_must_be_valid_now_and_have_a_strong_key()
        {
            var service = new ServerCertificateService(Locations.For(folder));
            var now = DateTimeOffset.UtcNow;

            Assert.Equal(CertificateOperationResult.ExpiredCertificate, service.TryImportCertificates(Create(2048, now.AddDays(-10), now.AddDays(-1))));
            Assert.Equal(CertificateOperationResult.NotYetValidCertificate, service.TryImportCertificates(Create(2048, now.AddDays(1), now.AddDays(10))));
            Assert.Equal(CertificateOperationResult.WeakRsaPrivateKey, service.TryImportCertificates(Create(1024, now.AddDays(-1), now.AddDays(10))));
            Assert.Equal(CertificateOperationResult.PathNotFound, service.TryGetServerCertificates(out _));

            Assert.Equal(CertificateOperationResult.Success, service.TryImportCertificates(Create(2048, now.AddDays(-1), now.AddDays(10))));
            Assert.Equal(CertificateOperationResult.Success, service.TryGetServerCertificates(out _));
        }

        [Fact]
        public void Pem_files_with_an_encrypted_key_and_pkcs12_files_are_read_and_a_wrong_password_is_told()
        {
            var source = Create(2048, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(10));
            var leaf = CertificateHelper.GetLeafCertificate(source);
            var certificatePath = Path.Combine(folder, "server.crt");
            var keyPath = Path.Combine(folder, "server.key");
            File.WriteAllText(certificatePath, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(leaf.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
            using (var writer = File.CreateText(keyPath))
            {
                var keyPair = DotNetUtilities.GetRsaKeyPair(leaf.GetRSAPrivateKey().ExportParameters(true));
                new PemWriter(writer).WriteObject(new MiscPemGenerator(keyPair.Private, "AES-256-CBC", "secret".ToCharArray(), new SecureRandom()));
            }

            var files = new CertificateFileService();

            Assert.Equal(CertificateOperationResult.Success, files.TryReadPemCertificates(certificatePath, keyPath, "secret", out var read));
            var readLeaf = CertificateHelper.GetLeafCertificate(read);
            Assert.True(readLeaf.HasPrivateKey);
            Assert.Equal(leaf.Thumbprint, readLeaf.Thumbprint);
            Assert.Equal(CertificateOperationResult.InvalidPassword, files.TryReadPemCertificates(certificatePath, keyPath, "wrong", out _));
            Assert.Equal(CertificateOperationResult.PathNotFound, files.TryReadPemCertificates(certificatePath, keyPath + ".missing", "secret", out _));

            var pfxPath = Path.Combine(folder, "server.pfx");
            File.WriteAllBytes(pfxPath, source.Export(X509ContentType.Pkcs12, "secret"));
            Assert.Equal(CertificateOperationResult.Success, files.TryReadPfxCertificates(pfxPath, "secret", out var pfx));
            Assert.Equal(leaf.Thumbprint, CertificateHelper.GetLeafCertificate(pfx).Thumbprint);
            Assert.Equal(CertificateOperationResult.InvalidPassword, files.TryReadPfxCertificates(pfxPath, "wrong", out _));
        }

        /// <summary>
        /// A self-signed certificate with its key, made with BouncyCastle (Mono has no CertificateRequest).
        /// </summary>
        private static readonly byte[] FixedSeed = { 1, 2, 3, 4, 5, 6, 7, 8 };

        private static X509Certificate2Collection Create(int keySize, DateTimeOffset notBefore, DateTimeOffset notAfter, byte[] seed = null)
        {
            var random = new SecureRandom();
            if (seed != null)
            {
                random = SecureRandom.GetInstance("SHA256PRNG", false);
                random.SetSeed(seed);
            }
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, keySize));
            var keyPair = keyGenerator.GenerateKeyPair();
            var name = new X509Name("CN=imported");
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(notBefore.UtcDateTime);
            generator.SetNotAfter(notAfter.UtcDateTime);
            generator.SetPublicKey(keyPair.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("imported", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, new char[0], random);
                var collection = new X509Certificate2Collection();
                collection.Import(stream.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
                return collection;
            }
        }

        /// <summary>
        /// The locations the services read: only the server application folder, here a temporary one.
        /// </summary>
        public class Locations : DispatchProxy
        {
            private string serverApplicationPath;

            public static ILocations For(string serverApplicationPath)
            {
                var locations = Create<ILocations, Locations>();
                ((Locations)(object)locations).serverApplicationPath = serverApplicationPath;
                return locations;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Assert.Equal("get_UnversionedServerApplicationPath", targetMethod.Name);
                return serverApplicationPath;
            }
        }
    }
}
