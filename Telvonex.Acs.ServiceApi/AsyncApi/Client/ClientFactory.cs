using Microsoft.Extensions.Logging;
using Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    public class ClientFactory : IClientFactory
    {
        private readonly INatsConnectionSettingsProvider settingsProvider;
        private readonly ILoggerFactory loggerFactory;

        public ClientFactory(INatsConnectionSettingsProvider settingsProvider, ILoggerFactory loggerFactory)
        {
            this.settingsProvider = settingsProvider;
            this.loggerFactory = loggerFactory;
        }

        public IOwnerClient CreateOwnerClient(string name, string account, IResiliencePipelineFactory resilliencePipelineFactory = null) =>
            new NatsClient(new NatsConnector(settingsProvider, name + ":" + account + ":owner"), name, account, resilliencePipelineFactory, loggerFactory.CreateLogger<NatsClient>());

        public IUserClient CreateUserClient(string name, string account, IResiliencePipelineFactory resilliencePipelineFactory = null) =>
            new NatsClient(new NatsConnector(settingsProvider, name + ":" + account + ":user"), name, account, resilliencePipelineFactory, loggerFactory.CreateLogger<NatsClient>());
    }
}
