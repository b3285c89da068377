namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/storage", ConfigurationName="Telvonex.CameraStationApi.Storage.StoragePlayback")]
    public interface StoragePlayback {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetPlaybackUri")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="MediaUri")]
        MediaUri GetPlaybackUri(string RecordingToken, Transport Transport);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetPlaybackTransports")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Transports")]
        GetPlaybackTransportsResponse GetPlaybackTransports(GetPlaybackTransportsRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlaybackTransports", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class GetPlaybackTransportsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        public string RecordingToken;
        
        public GetPlaybackTransportsRequest() {
        }
        
        public GetPlaybackTransportsRequest(string RecordingToken) {
            this.RecordingToken = RecordingToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPlaybackTransportsResponse", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class GetPlaybackTransportsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Transports")]
        public Transport[] Transports;
        
        public GetPlaybackTransportsResponse() {
        }
        
        public GetPlaybackTransportsResponse(Transport[] Transports) {
            this.Transports = Transports;
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum TransportProtocol {
        
        UDP,
        
        TCP,
        
        RTSP,
        
        RTSPS,
        
        HTTP,
        
        HTTPS,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class StoragePlaybackClient : System.ServiceModel.ClientBase<StoragePlayback>, StoragePlayback {
        
        public StoragePlaybackClient() {
        }
        
        public StoragePlaybackClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StoragePlaybackClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StoragePlaybackClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StoragePlaybackClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public MediaUri GetPlaybackUri(string RecordingToken, Transport Transport) {
            return base.Channel.GetPlaybackUri(RecordingToken, Transport);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPlaybackTransportsResponse StoragePlayback.GetPlaybackTransports(GetPlaybackTransportsRequest request) {
            return base.Channel.GetPlaybackTransports(request);
        }
        
        public Transport[] GetPlaybackTransports(string RecordingToken) {
            GetPlaybackTransportsRequest inValue = new GetPlaybackTransportsRequest();
            inValue.RecordingToken = RecordingToken;
            GetPlaybackTransportsResponse retVal = ((StoragePlayback)(this)).GetPlaybackTransports(inValue);
            return retVal.Transports;
        }
    }
}
