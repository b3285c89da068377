using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Telvonex.Onvif.Common.ServiceCommunication.UsernameToken
{
    /// <summary>
    /// Adds a WS-Security UsernameToken header (password digest) to every request of the endpoint,
    /// for devices that refuse HTTP Digest.
    /// </summary>
    internal class SoapSecurityHeaderBehavior : IEndpointBehavior
    {
        private readonly string userName;
        private readonly string password;

        public SoapSecurityHeaderBehavior(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new SoapSecurityHeaderInspector(userName, password));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
