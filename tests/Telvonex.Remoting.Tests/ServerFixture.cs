using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using AcsServerHost;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Tests
{
    /// <summary>
    /// The ACS server stand-in on a free port of 127.0.0.1, and a remoting client to call it.
    /// </summary>
    internal sealed class ServerFixture : IDisposable
    {
        public const string User = "operator";
        public const string Password = "secret";

        public ServerFixture(string certificateFile = "server-a.pfx")
        {
            Certificate = LoadCertificate(certificateFile);
            Server = new AcsServer(new IPEndPoint(IPAddress.Loopback, 0), Certificate, "Test server", Guid.NewGuid(), new NetworkCredential(User, Password));
            Server.Start();
            Whitelist = new ClientExceptionWhitelist();
            Client = new RemotingClient(Whitelist);
        }

        public X509Certificate2 Certificate { get; }

        public AcsServer Server { get; }

        public ClientExceptionWhitelist Whitelist { get; }

        public RemotingClient Client { get; }

        public static X509Certificate2 LoadCertificate(string file) =>
            new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates", file), "test");

        /// <summary>
        /// The server's uri with the given credentials; the certificate is accepted when it is the server's own.
        /// </summary>
        public RemoteUri Uri(string user = User, string password = Password, CustomCertificateValidator validator = null) =>
            new RemoteUri(new Uri($"net.tcp://127.0.0.1:{Server.Port}/"), new NetworkCredential(user, password),
                validator ?? ((certificate, errors, chain, endPoint) => certificate.GetCertHashString() == Certificate.GetCertHashString()));

        public T Proxy<T>() => (T)Client.CreateProxy(typeof(T));

        public void Dispose() => Server.Dispose();
    }
}
