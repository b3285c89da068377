using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CA.Core.Components.Security;
using CA.Core.Localization;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Telvonex.DependencyInjection;
using Xunit;

namespace CA.Core.Tests
{
    /// <summary>
    /// CA.Core services the client's start asks for, resolved as the client joins them (CA.Core scanned).
    /// </summary>
    public sealed class ClientStartServicesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ca-core-tests-" + Guid.NewGuid().ToString("N"));

        public ClientStartServicesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose() => Directory.Delete(folder, true);

        private sealed class LanguageRegistry : ILanguageRegistryAccessor
        {
            public string Preferred;

            public string GetPreferredLanguage() => Preferred;
            public string GetInstalledLanguage() => null;
            public void SetPreferredLanguage(string language) => Preferred = language;
        }

        private sealed class TelemetryRegistry : ITelemetryRegistryIO
        {
            public bool Enabled = true;

            public bool GetTelemetryEnabled() => Enabled;
            public void SetTelemetryEnabled(bool value) => Enabled = value;
            public bool GetBooleanValue(string valueName, bool defaultValue = false) => throw new NotSupportedException();
            public IDictionary<string, object> GetPersistentValues(TelvonexProductType productType) => throw new NotSupportedException();
            public string GetUserId() => throw new NotSupportedException();
            public int? GetUserIdGeneration() => throw new NotSupportedException();
            public string GetTrialUserId() => throw new NotSupportedException();
            public int? GetChangeCountTrialUserId() => throw new NotSupportedException();
            public int? GetChangeCountHardwareHashes() => throw new NotSupportedException();
            public string[] GetHardwareHashes() => throw new NotSupportedException();
            public void SetValue(string valueName, bool value) => throw new NotSupportedException();
            public void SetPersistentValues(TelvonexProductType productType, IDictionary<string, object> values) => throw new NotSupportedException();
            public void SetUserId(string value) => throw new NotSupportedException();
            public void SetUserIdGeneration(int value) => throw new NotSupportedException();
            public void SetTrialUserId(string value) => throw new NotSupportedException();
            public void SetChangeCountTrialUserId(int value) => throw new NotSupportedException();
            public void SetChangeCountHardwareHashes(int value) => throw new NotSupportedException();
            public void SetHardwareHashes(IEnumerable<string> values) => throw new NotSupportedException();
        }

        private static IResolver Build(Action<ContainerBuilder> register = null)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("CA.Core");
            register?.Invoke(builder);
            return builder.Build();
        }

        [Fact]
        public void Preferred_language_is_kept_by_the_programs_own_accessor()
        {
            var shared = new LanguageRegistry { Preferred = "fr-FR" };
            var program = new LanguageRegistry { Preferred = "" };
            var service = Build(b =>
            {
                b.RegisterAsSingleInstance<ILanguageRegistryAccessor>(shared);
                b.RegisterAsSingleInstance<ILanguageRegistryAccessor>(program);
            }).Resolve<IPreferredLanguageService>();

            Assert.Null(service.TryGetPreferredLanguage());
            service.UpdatePreferredLanguage("de-DE");
            Assert.Equal("de-DE", service.TryGetPreferredLanguage());
            Assert.Equal("fr-FR", shared.Preferred);
        }

        [Fact]
        public void Installed_languages_are_en_US_and_the_culture_folders_beside_the_program()
        {
            var swedish = Path.Combine(AppContext.BaseDirectory, "sv-SE");
            var notALanguage = Path.Combine(AppContext.BaseDirectory, "Resources-old");
            var created = new[] { swedish, notALanguage }.Where(d => !Directory.Exists(d)).ToList();
            created.ForEach(d => Directory.CreateDirectory(d));
            try
            {
                var languages = Build(b => b.RegisterAsSingleInstance<ILanguageRegistryAccessor>(new LanguageRegistry()))
                    .Resolve<IPreferredLanguageService>().GetInstalledLanguages().ToList();

                Assert.Equal("en-US", languages[0].LanguageCode);
                Assert.Equal("svenska (Sverige)", Assert.Single(languages, l => l.LanguageCode == "sv-SE").DisplayName);
                Assert.DoesNotContain(languages, l => l.LanguageCode == "Resources-old");
                Assert.Single(languages, l => l.LanguageCode == "en-US");
            }
            finally
            {
                created.ForEach(d => Directory.Delete(d));
            }
        }

        [Fact]
        public void Telemetry_consent_change_is_stored_applied_and_announced()
        {
            var registry = new TelemetryRegistry();
            var service = Build(b => b.RegisterAsSingleInstance<ITelemetryRegistryIO>(registry)).Resolve<ITelemetryConfigurationService>();
            var announced = new List<bool>();
            service.TelemetrySettingsChanged += (s, e) => announced.Add(e.CanShareAnonymousData);
            try
            {
                service.Disable();
                Assert.False(registry.Enabled);
                Assert.False(service.CanShareAnonymousData);
                Assert.False(Telemetry.IsEnabled);

                service.Enable();
                Assert.True(registry.Enabled);
                Assert.True(Telemetry.IsEnabled);
                Assert.Equal(new[] { false, true }, announced);
            }
            finally
            {
                Telemetry.IsEnabled = true;
            }
        }

        [Fact]
        public void Signed_component_package_verifies_and_a_tampered_one_does_not()
        {
            var resolver = Build();
            var contentFactory = resolver.Resolve<IComponentContentFactory>();
            var signatureService = resolver.Resolve<IComponentSignatureService>();
            using (var rsa = RSA.Create(2048))
            using (var certificate = new CertificateRequest("CN=Component publisher", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                       .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)))
            {
                var archive = new byte[] { 0x50, 0x4b, 0x05, 0x06, 1, 2, 3, 4 };
                var signature = rsa.SignData(archive, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var publicKey = (RsaKeyParameters)DotNetUtilities.FromX509Certificate(certificate).GetPublicKey();

                var signed = contentFactory.TryCreate(Package("signed.zip", archive, signature, certificate.RawData));
                Assert.Equal(certificate.RawData, signed.LeafCertificate);
                Assert.Null(signed.RootCertificate);
                using (var stream = signed.CreateComponentZipFileStream())
                {
                    Assert.True(signatureService.HasExpectedSignature(signed.Signature, stream, publicKey));
                }

                var tampered = contentFactory.TryCreate(Package("tampered.zip", archive.Concat(new byte[] { 5 }).ToArray(), signature, certificate.RawData));
                using (var stream = tampered.CreateComponentZipFileStream())
                {
                    Assert.False(signatureService.HasExpectedSignature(tampered.Signature, stream, publicKey));
                }
            }
        }

        [Fact]
        public void Zip_without_signature_is_an_unsigned_component_and_unreadable_file_none()
        {
            var contentFactory = Build().Resolve<IComponentContentFactory>();
            var path = Package("plain.zip", new byte[] { 1, 2, 3 }, null, null);

            var unsigned = contentFactory.TryCreate(path);
            Assert.Null(unsigned.LeafCertificate);
            Assert.Null(unsigned.Signature);
            using (var stream = unsigned.CreateComponentZipFileStream())
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                Assert.Equal(File.ReadAllBytes(path), bytes.ToArray());
            }

            var notZip = Path.Combine(folder, "broken.zip");
            File.WriteAllText(notZip, "not a zip");
            Assert.Null(contentFactory.TryCreate(notZip));
        }

        private string Package(string name, byte[] archive, byte[] signature, byte[] leafCertificate)
        {
            var path = Path.Combine(folder, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                void Add(string entry, byte[] data)
                {
                    using (var stream = zip.CreateEntry(entry).Open())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }

                Add("component.zip", archive);
                if (signature != null)
                {
                    Add("component.zip.sig", signature);
                    Add("certificates/leaf.der", leafCertificate);
                }
            }

            return path;
        }
    }
}
