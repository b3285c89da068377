using System;
using System.Threading;
using System.Threading.Tasks;
using NATS.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;

namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection
{
    /// <summary>
    /// Opens one connection to the broker on this machine, lazily, and again after it was closed.
    /// </summary>
    public class NatsConnector : IAsyncDisposable
    {
        public const string BrokerHost = "127.0.0.1";

        private readonly INatsConnectionSettingsProvider settingsProvider;
        private readonly string name;
        private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
        private IConnection connection;

        public NatsConnector(INatsConnectionSettingsProvider settingsProvider, string name)
        {
            this.settingsProvider = settingsProvider;
            this.name = name;
        }

        public async Task<IConnection> GetConnectionAsync(CancellationToken ct)
        {
            var current = connection;
            if (current != null && !current.IsClosed())
            {
                return current;
            }

            await gate.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                if (connection != null && !connection.IsClosed())
                {
                    return connection;
                }

                var options = ConnectionFactory.GetDefaultOptions();
                options.Name = name;
                options.AllowReconnect = true;
                var certificate = await settingsProvider.GetClientCertificateAsync(ct).ConfigureAwait(false);
                options.Url = (certificate != null ? "tls://" : "nats://") + BrokerHost + ":" + settingsProvider.Port;
                if (certificate != null)
                {
                    options.Secure = true;
                    options.AddCertificate(certificate);
                    // The installation's own certificates carry no revocation list to check.
                    options.CheckCertificateRevocation = false;
                }

                try
                {
                    connection = new ConnectionFactory().CreateConnection(options);
                }
                catch (NATSException ex)
                {
                    throw new ConnectionException($"Could not connect to NATS at {options.Url}", ex);
                }

                return connection;
            }
            finally
            {
                gate.Release();
            }
        }

        public ValueTask DisposeAsync()
        {
            var current = connection;
            connection = null;
            if (current != null)
            {
                // Draining needs the broker; a connection that lost it is only closed.
                if (current.State == ConnState.CONNECTED)
                {
                    current.Drain(2000);
                }

                current.Dispose();
            }

            return default;
        }
    }
}
