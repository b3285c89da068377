using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Telvonex.Onvif.Common.ServiceCommunication.UsernameToken
{
    /// <summary>
    /// Puts a fresh security header (new nonce and creation time) on each outgoing request.
    /// </summary>
    internal class SoapSecurityHeaderInspector : IClientMessageInspector
    {
        private readonly string userName;
        private readonly string password;

        public SoapSecurityHeaderInspector(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.Add(new SoapSecurityHeader(userName, password));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
