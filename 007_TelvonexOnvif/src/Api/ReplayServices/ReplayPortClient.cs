using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Telvonex.Onvif.Api.ReplayServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class ReplayPortClient : ClientBase<ReplayPort>, ReplayPort {

        public ReplayPortClient() {
        }

        public ReplayPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public ReplayPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ReplayPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ReplayPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities7 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetReplayUriResponse ReplayPort.GetReplayUri(GetReplayUriRequest request) {
            return base.Channel.GetReplayUri(request);
        }
        
        public string GetReplayUri(StreamSetup StreamSetup, string RecordingToken) {
            GetReplayUriRequest inValue = new GetReplayUriRequest();
            inValue.StreamSetup = StreamSetup;
            inValue.RecordingToken = RecordingToken;
            GetReplayUriResponse retVal = ((ReplayPort)(this)).GetReplayUri(inValue);
            return retVal.Uri;
        }
        
        public ReplayConfiguration GetReplayConfiguration() {
            return base.Channel.GetReplayConfiguration();
        }
        
        public void SetReplayConfiguration(ReplayConfiguration Configuration) {
            base.Channel.SetReplayConfiguration(Configuration);
        }
    }
}
