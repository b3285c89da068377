using System;
using System.Net;
using System.Threading.Tasks;
using Stubs.Camera;
using Xunit;

namespace HttpClientManagement.Tests
{
    /// <summary>The shared HttpClient and its credential cache, against the stand-in camera (Digest only).</summary>
    public sealed class HttpClientManagerTests : IDisposable
    {
        private readonly CameraDevice camera = new CameraDevice("root", "pass");

        public HttpClientManagerTests()
        {
            camera.Start();
        }

        public void Dispose()
        {
            camera.Dispose();
        }

        [Fact]
        public async Task CredentialsAreUsedOnlyForTheSchemeTheyAreStoredUnder()
        {
            var manager = new HttpClientManager();
            var address = $"127.0.0.1:{camera.HttpPort}";
            var url = new Uri(camera.BaseUri, "telvonex-cgi/view/param.cgi?action=list&group=Properties.System.SerialNumber");

            manager.AddCredentials(address, Protocol.Http, PasswordEncryption.Basic, new NetworkCredential("root", "pass"));
            var basicOnly = await manager.HttpClient.GetAsync(url);
            manager.AddCredentials(address, Protocol.Http, PasswordEncryption.Digest, new NetworkCredential("root", "pass"));
            var digest = await manager.HttpClient.GetAsync(url);

            Assert.Equal(HttpStatusCode.Unauthorized, basicOnly.StatusCode);
            Assert.Equal(HttpStatusCode.OK, digest.StatusCode);
            Assert.Contains("SerialNumber=" + camera.SerialNumber, await digest.Content.ReadAsStringAsync());
        }

        [Fact]
        public void AnAddressThatIsNoUriIsRefused()
        {
            var manager = new HttpClientManager();

            Assert.Throws<ArgumentException>(() => manager.AddCredentials("[::1", Protocol.Https, PasswordEncryption.Digest, new NetworkCredential("root", "pass")));
        }
    }
}
