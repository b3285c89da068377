using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using AdmCli;
using Xunit;

namespace AdmCli.Tests
{
    // Main writes results and errors to standard output; tests that swap Console.Out run one at a time.
    [Collection("Console")]
    public class AdmCliTests
    {
        private static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        private static string RunMain(params string[] args)
        {
            var entryPoint = typeof(ArgumentReader).Assembly.EntryPoint!;
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                entryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        private static X509Certificate2 CreateCa(bool rsa)
        {
            var subject = "CN=Test CA";
            var request = rsa
                ? new CertificateRequest(subject, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                : new CertificateRequest(subject, ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10));
        }

        private static string CreateCsrPem(ECDsa key) =>
            new CertificateRequest("CN=device", key, HashAlgorithmName.SHA256).CreateSigningRequestPem();

        [Fact]
        public void GetPrivateKey_WritesThePkcs8PemOfTheCertificatesEcKey()
        {
            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var cert = new CertificateRequest("CN=device", key, HashAlgorithmName.SHA256)
                .CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
            var pfx = Convert.ToBase64String(cert.Export(X509ContentType.Pfx, "secret"));

            var output = RunMain(CliSwitches.GetPrivateKey, pfx, B64("secret"));

            Assert.StartsWith("-----BEGIN PRIVATE KEY-----", output);
            using var exported = ECDsa.Create();
            exported.ImportFromPem(output);
            Assert.Equal(key.ExportParameters(true).D, exported.ExportParameters(true).D);
        }

        [Fact]
        public void SignCsr_IssuesATlsCertificateWithTheRequestedAlternativeNames()
        {
            using var ca = CreateCa(rsa: true);
            var caPfx = Convert.ToBase64String(ca.Export(X509ContentType.Pfx, "capass"));
            using var deviceKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);

            var output = RunMain(CliSwitches.SignCsr, "tls", CreateCsrPem(deviceKey), caPfx, B64("capass"), B64("2030-01-31"),
                "-dns", "device.local", "-ip", "127.0.0.1", "-uri", "https://device.local/", "-email", "a@b.c", "-up", "user@dom");

            using var issued = X509Certificate2.CreateFromPem(output);
            Assert.Equal("CN=device", issued.Subject);
            Assert.Equal(ca.Subject, issued.Issuer);
            Assert.Equal(new DateTime(2030, 1, 31), issued.NotAfter.ToUniversalTime().Date);
            var eku = issued.Extensions.OfType<X509EnhancedKeyUsageExtension>().Single();
            Assert.Equal("1.3.6.1.5.5.7.3.1", eku.EnhancedKeyUsages[0].Value);
            Assert.False(issued.Extensions.OfType<X509BasicConstraintsExtension>().Single().CertificateAuthority);
            var san = issued.Extensions.OfType<X509SubjectAlternativeNameExtension>().Single();
            Assert.Equal(new[] { "device.local" }, san.EnumerateDnsNames());
            Assert.Equal(new[] { System.Net.IPAddress.Loopback }, san.EnumerateIPAddresses());
            using var chain = new X509Chain();
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(ca);
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            Assert.True(chain.Build(issued));
        }

        [Fact]
        public void SignCsr_Dot1xWithAnEcCa_IssuesAClientCertificateSignedByEcdsa()
        {
            using var ca = CreateCa(rsa: false);
            var caPfx = Convert.ToBase64String(ca.Export(X509ContentType.Pfx, "capass"));
            using var deviceKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);

            var output = RunMain(CliSwitches.SignCsr, "dot1x", CreateCsrPem(deviceKey), caPfx, B64("capass"), B64("2030-01-31"));

            using var issued = X509Certificate2.CreateFromPem(output);
            Assert.Equal("1.3.6.1.5.5.7.3.2", issued.Extensions.OfType<X509EnhancedKeyUsageExtension>().Single().EnhancedKeyUsages[0].Value);
            Assert.Equal("1.2.840.10045.4.3.2", issued.SignatureAlgorithm.Value);
        }

        [Theory]
        [InlineData(new[] { "-get-private-key", "onlyOne" }, "System.ArgumentException: Too few arguments")]
        [InlineData(new[] { "-sign-csr", "tls", "csr" }, "System.ArgumentException: Incorrect number of arguments")]
        [InlineData(new[] { "-verify" }, "Unknown switch -verify")]
        public void WrongArguments_PrintTheProgramsOwnMessage(string[] args, string expected)
        {
            Assert.StartsWith(expected, RunMain(args));
        }

        [Fact]
        public void SignCsr_UnknownTypeOrCaWithoutKey_IsRefused()
        {
            using var ca = CreateCa(rsa: true);
            var caPfx = Convert.ToBase64String(ca.Export(X509ContentType.Pfx, "capass"));
            var publicOnly = Convert.ToBase64String(ca.Export(X509ContentType.Cert));
            var csr = CreateCsrPem(ECDsa.Create(ECCurve.NamedCurves.nistP256));

            Assert.StartsWith("System.ArgumentException: Unknown certificate type",
                RunMain(CliSwitches.SignCsr, "server", csr, caPfx, B64("capass"), B64("2030-01-31")));
            Assert.StartsWith("System.ArgumentException: CA does not contain a suitable private key",
                RunMain(CliSwitches.SignCsr, "tls", csr, publicOnly, B64(""), B64("2030-01-31")));
        }

        [Fact]
        public void SignCsr_SanSwitchWithoutValue_IsReportedAsAnError()
        {
            Assert.StartsWith("System.IndexOutOfRangeException",
                RunMain(CliSwitches.SignCsr, "tls", "csr", "ca", "pw", "to", "-dns"));
        }
    }
}
