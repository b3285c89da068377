/*
 * WCF session contract with one initializing operation. Its callback contract,
 * IServerEventPublisherFacade, is what the service calls on the client.
 */
using System.ServiceModel;
using WindowsClientApi.Common.ClientRemoteFacades;

namespace WindowsClientApi.Common.Remoting
{
    [Acm]
    [ServiceContract(SessionMode=SessionMode.Required, CallbackContract=typeof(IServerEventPublisherFacade))]
    public interface IInitializeServerEventPublisherFacade
    {
        [OperationContract]
        void InitializeServerEventPublisher();
    }
}
