using Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    public interface IClientFactory
    {
        IOwnerClient CreateOwnerClient(string name, string account, IResiliencePipelineFactory resilliencePipelineFactory = null);

        IUserClient CreateUserClient(string name, string account, IResiliencePipelineFactory resilliencePipelineFactory = null);
    }
}
