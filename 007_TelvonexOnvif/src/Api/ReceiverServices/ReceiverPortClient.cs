using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Telvonex.Onvif.Api.ReceiverServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class ReceiverPortClient : ClientBase<ReceiverPort>, ReceiverPort {

        public ReceiverPortClient() {
        }

        public ReceiverPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public ReceiverPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ReceiverPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReceiverPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities5 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetReceiversResponse ReceiverPort.GetReceivers(GetReceiversRequest request) {
            return base.Channel.GetReceivers(request);
        }
        
        public Receiver[] GetReceivers() {
            GetReceiversRequest inValue = new GetReceiversRequest();
            GetReceiversResponse retVal = ((ReceiverPort)(this)).GetReceivers(inValue);
            return retVal.Receivers;
        }
        
        public Receiver GetReceiver(string ReceiverToken) {
            return base.Channel.GetReceiver(ReceiverToken);
        }
        
        public Receiver CreateReceiver(ReceiverConfiguration Configuration) {
            return base.Channel.CreateReceiver(Configuration);
        }
        
        public void DeleteReceiver(string ReceiverToken) {
            base.Channel.DeleteReceiver(ReceiverToken);
        }
        
        public void ConfigureReceiver(string ReceiverToken, ReceiverConfiguration Configuration) {
            base.Channel.ConfigureReceiver(ReceiverToken, Configuration);
        }
        
        public void SetReceiverMode(string ReceiverToken, ReceiverMode Mode) {
            base.Channel.SetReceiverMode(ReceiverToken, Mode);
        }
        
        public ReceiverStateInformation GetReceiverState(string ReceiverToken) {
            return base.Channel.GetReceiverState(ReceiverToken);
        }
    }
}
