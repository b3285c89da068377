namespace Telvonex.Onvif.Api.DeviceIOServices {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="SendReceiveSerialCommand", WrapperNamespace="http://www.onvif.org/ver10/deviceIO/wsdl", IsWrapped=true)]
    internal class SendReceiveSerialCommandRequest {
        
        [MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/deviceIO/wsdl", Order=0)]
        public SerialData SerialData;
        
        [MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/deviceIO/wsdl", Order=1)]
        [XmlElementAttribute(DataType="duration")]
        public string TimeOut;
        
        [MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/deviceIO/wsdl", Order=2)]
        [XmlElementAttribute(DataType="integer")]
        public string DataLength;
        
        [MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/deviceIO/wsdl", Order=3)]
        public string Delimiter;
        
        public SendReceiveSerialCommandRequest() {
        }
        
        public SendReceiveSerialCommandRequest(SerialData SerialData, string TimeOut, string DataLength, string Delimiter) {
            this.SerialData = SerialData;
            this.TimeOut = TimeOut;
            this.DataLength = DataLength;
            this.Delimiter = Delimiter;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    internal class DeviceIOPortClient : System.ServiceModel.ClientBase<DeviceIOPort>, DeviceIOPort {

        public DeviceIOPortClient() {
        }
        
        public DeviceIOPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DeviceIOPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DeviceIOPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DeviceIOPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public Capabilities1 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetRelayOutputOptionsResponse DeviceIOPort.GetRelayOutputOptions(GetRelayOutputOptionsRequest request) {
            return base.Channel.GetRelayOutputOptions(request);
        }

        public RelayOutputOptions[] GetRelayOutputOptions(string RelayOutputToken) {
            GetRelayOutputOptionsRequest inValue = new GetRelayOutputOptionsRequest();
            inValue.RelayOutputToken = RelayOutputToken;
            GetRelayOutputOptionsResponse retVal = ((DeviceIOPort)(this)).GetRelayOutputOptions(inValue);
            return retVal.RelayOutputOptions;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioSourcesResponse DeviceIOPort.GetAudioSources(GetAudioSourcesRequest request) {
            return base.Channel.GetAudioSources(request);
        }

        public AudioSource[] GetAudioSources() {
            GetAudioSourcesRequest inValue = new GetAudioSourcesRequest();
            GetAudioSourcesResponse retVal = ((DeviceIOPort)(this)).GetAudioSources(inValue);
            return retVal.AudioSources;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioOutputsResponse DeviceIOPort.GetAudioOutputs(GetAudioOutputsRequest request) {
            return base.Channel.GetAudioOutputs(request);
        }
        
        public AudioOutput[] GetAudioOutputs() {
            GetAudioOutputsRequest inValue = new GetAudioOutputsRequest();
            GetAudioOutputsResponse retVal = ((DeviceIOPort)(this)).GetAudioOutputs(inValue);
            return retVal.AudioOutputs;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoSourcesResponse DeviceIOPort.GetVideoSources(GetVideoSourcesRequest request) {
            return base.Channel.GetVideoSources(request);
        }
        
        public VideoSource[] GetVideoSources() {
            GetVideoSourcesRequest inValue = new GetVideoSourcesRequest();
            GetVideoSourcesResponse retVal = ((DeviceIOPort)(this)).GetVideoSources(inValue);
            return retVal.VideoSources;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoOutputsResponse DeviceIOPort.GetVideoOutputs(GetVideoOutputsRequest request) {
            return base.Channel.GetVideoOutputs(request);
        }
        
        public VideoOutput[] GetVideoOutputs() {
            GetVideoOutputsRequest inValue = new GetVideoOutputsRequest();
            GetVideoOutputsResponse retVal = ((DeviceIOPort)(this)).GetVideoOutputs(inValue);
            return retVal.VideoOutputs;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoSourceConfigurationResponse DeviceIOPort.GetVideoSourceConfiguration(GetVideoSourceConfigurationRequest request) {
            return base.Channel.GetVideoSourceConfiguration(request);
        }
        
        public VideoSourceConfiguration GetVideoSourceConfiguration(string VideoSourceToken, ref System.Xml.XmlElement[] Any) {
            GetVideoSourceConfigurationRequest inValue = new GetVideoSourceConfigurationRequest();
            inValue.VideoSourceToken = VideoSourceToken;
            inValue.Any = Any;
            GetVideoSourceConfigurationResponse retVal = ((DeviceIOPort)(this)).GetVideoSourceConfiguration(inValue);
            Any = retVal.Any;
            return retVal.VideoSourceConfiguration;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoOutputConfigurationResponse DeviceIOPort.GetVideoOutputConfiguration(GetVideoOutputConfigurationRequest request) {
            return base.Channel.GetVideoOutputConfiguration(request);
        }
        
        public VideoOutputConfiguration GetVideoOutputConfiguration(string VideoOutputToken, ref System.Xml.XmlElement[] Any) {
            GetVideoOutputConfigurationRequest inValue = new GetVideoOutputConfigurationRequest();
            inValue.VideoOutputToken = VideoOutputToken;
            inValue.Any = Any;
            GetVideoOutputConfigurationResponse retVal = ((DeviceIOPort)(this)).GetVideoOutputConfiguration(inValue);
            Any = retVal.Any;
            return retVal.VideoOutputConfiguration;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioSourceConfigurationResponse DeviceIOPort.GetAudioSourceConfiguration(GetAudioSourceConfigurationRequest request) {
            return base.Channel.GetAudioSourceConfiguration(request);
        }
        
        public AudioSourceConfiguration GetAudioSourceConfiguration(string AudioSourceToken, ref System.Xml.XmlElement[] Any) {
            GetAudioSourceConfigurationRequest inValue = new GetAudioSourceConfigurationRequest();
            inValue.AudioSourceToken = AudioSourceToken;
            inValue.Any = Any;
            GetAudioSourceConfigurationResponse retVal = ((DeviceIOPort)(this)).GetAudioSourceConfiguration(inValue);
            Any = retVal.Any;
            return retVal.AudioSourceConfiguration;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioOutputConfigurationResponse DeviceIOPort.GetAudioOutputConfiguration(GetAudioOutputConfigurationRequest request) {
            return base.Channel.GetAudioOutputConfiguration(request);
        }
        
        public AudioOutputConfiguration GetAudioOutputConfiguration(string AudioOutputToken, ref System.Xml.XmlElement[] Any) {
            GetAudioOutputConfigurationRequest inValue = new GetAudioOutputConfigurationRequest();
            inValue.AudioOutputToken = AudioOutputToken;
            inValue.Any = Any;
            GetAudioOutputConfigurationResponse retVal = ((DeviceIOPort)(this)).GetAudioOutputConfiguration(inValue);
            Any = retVal.Any;
            return retVal.AudioOutputConfiguration;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetVideoSourceConfigurationResponse DeviceIOPort.SetVideoSourceConfiguration(SetVideoSourceConfigurationRequest request) {
            return base.Channel.SetVideoSourceConfiguration(request);
        }
        
        public void SetVideoSourceConfiguration(VideoSourceConfiguration Configuration, bool ForcePersistence, ref System.Xml.XmlElement[] Any) {
            SetVideoSourceConfigurationRequest inValue = new SetVideoSourceConfigurationRequest();
            inValue.Configuration = Configuration;
            inValue.ForcePersistence = ForcePersistence;
            inValue.Any = Any;
            SetVideoSourceConfigurationResponse retVal = ((DeviceIOPort)(this)).SetVideoSourceConfiguration(inValue);
            Any = retVal.Any;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetVideoOutputConfigurationResponse DeviceIOPort.SetVideoOutputConfiguration(SetVideoOutputConfigurationRequest request) {
            return base.Channel.SetVideoOutputConfiguration(request);
        }
        
        public void SetVideoOutputConfiguration(VideoOutputConfiguration Configuration, bool ForcePersistence, ref System.Xml.XmlElement[] Any) {
            SetVideoOutputConfigurationRequest inValue = new SetVideoOutputConfigurationRequest();
            inValue.Configuration = Configuration;
            inValue.ForcePersistence = ForcePersistence;
            inValue.Any = Any;
            SetVideoOutputConfigurationResponse retVal = ((DeviceIOPort)(this)).SetVideoOutputConfiguration(inValue);
            Any = retVal.Any;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetAudioSourceConfigurationResponse DeviceIOPort.SetAudioSourceConfiguration(SetAudioSourceConfigurationRequest request) {
            return base.Channel.SetAudioSourceConfiguration(request);
        }
        
        public void SetAudioSourceConfiguration(AudioSourceConfiguration Configuration, bool ForcePersistence, ref System.Xml.XmlElement[] Any) {
            SetAudioSourceConfigurationRequest inValue = new SetAudioSourceConfigurationRequest();
            inValue.Configuration = Configuration;
            inValue.ForcePersistence = ForcePersistence;
            inValue.Any = Any;
            SetAudioSourceConfigurationResponse retVal = ((DeviceIOPort)(this)).SetAudioSourceConfiguration(inValue);
            Any = retVal.Any;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetAudioOutputConfigurationResponse DeviceIOPort.SetAudioOutputConfiguration(SetAudioOutputConfigurationRequest request) {
            return base.Channel.SetAudioOutputConfiguration(request);
        }
        
        public void SetAudioOutputConfiguration(AudioOutputConfiguration Configuration, bool ForcePersistence, ref System.Xml.XmlElement[] Any) {
            SetAudioOutputConfigurationRequest inValue = new SetAudioOutputConfigurationRequest();
            inValue.Configuration = Configuration;
            inValue.ForcePersistence = ForcePersistence;
            inValue.Any = Any;
            SetAudioOutputConfigurationResponse retVal = ((DeviceIOPort)(this)).SetAudioOutputConfiguration(inValue);
            Any = retVal.Any;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoSourceConfigurationOptionsResponse DeviceIOPort.GetVideoSourceConfigurationOptions(GetVideoSourceConfigurationOptionsRequest request) {
            return base.Channel.GetVideoSourceConfigurationOptions(request);
        }
        
        public VideoSourceConfigurationOptions GetVideoSourceConfigurationOptions(string VideoSourceToken, ref System.Xml.XmlElement[] Any) {
            GetVideoSourceConfigurationOptionsRequest inValue = new GetVideoSourceConfigurationOptionsRequest();
            inValue.VideoSourceToken = VideoSourceToken;
            inValue.Any = Any;
            GetVideoSourceConfigurationOptionsResponse retVal = ((DeviceIOPort)(this)).GetVideoSourceConfigurationOptions(inValue);
            Any = retVal.Any;
            return retVal.VideoSourceConfigurationOptions;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetVideoOutputConfigurationOptionsResponse DeviceIOPort.GetVideoOutputConfigurationOptions(GetVideoOutputConfigurationOptionsRequest request) {
            return base.Channel.GetVideoOutputConfigurationOptions(request);
        }
        
        public VideoOutputConfigurationOptions GetVideoOutputConfigurationOptions(string VideoOutputToken, ref System.Xml.XmlElement[] Any) {
            GetVideoOutputConfigurationOptionsRequest inValue = new GetVideoOutputConfigurationOptionsRequest();
            inValue.VideoOutputToken = VideoOutputToken;
            inValue.Any = Any;
            GetVideoOutputConfigurationOptionsResponse retVal = ((DeviceIOPort)(this)).GetVideoOutputConfigurationOptions(inValue);
            Any = retVal.Any;
            return retVal.VideoOutputConfigurationOptions;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioSourceConfigurationOptionsResponse DeviceIOPort.GetAudioSourceConfigurationOptions(GetAudioSourceConfigurationOptionsRequest request) {
            return base.Channel.GetAudioSourceConfigurationOptions(request);
        }
        
        public AudioSourceConfigurationOptions GetAudioSourceConfigurationOptions(string AudioSourceToken, ref System.Xml.XmlElement[] Any) {
            GetAudioSourceConfigurationOptionsRequest inValue = new GetAudioSourceConfigurationOptionsRequest();
            inValue.AudioSourceToken = AudioSourceToken;
            inValue.Any = Any;
            GetAudioSourceConfigurationOptionsResponse retVal = ((DeviceIOPort)(this)).GetAudioSourceConfigurationOptions(inValue);
            Any = retVal.Any;
            return retVal.AudioSourceOptions;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetAudioOutputConfigurationOptionsResponse DeviceIOPort.GetAudioOutputConfigurationOptions(GetAudioOutputConfigurationOptionsRequest request) {
            return base.Channel.GetAudioOutputConfigurationOptions(request);
        }
        
        public AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(string AudioOutputToken, ref System.Xml.XmlElement[] Any) {
            GetAudioOutputConfigurationOptionsRequest inValue = new GetAudioOutputConfigurationOptionsRequest();
            inValue.AudioOutputToken = AudioOutputToken;
            inValue.Any = Any;
            GetAudioOutputConfigurationOptionsResponse retVal = ((DeviceIOPort)(this)).GetAudioOutputConfigurationOptions(inValue);
            Any = retVal.Any;
            return retVal.AudioOutputOptions;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetRelayOutputsResponse DeviceIOPort.GetRelayOutputs(GetRelayOutputsRequest request) {
            return base.Channel.GetRelayOutputs(request);
        }
        
        public RelayOutput[] GetRelayOutputs() {
            GetRelayOutputsRequest inValue = new GetRelayOutputsRequest();
            GetRelayOutputsResponse retVal = ((DeviceIOPort)(this)).GetRelayOutputs(inValue);
            return retVal.RelayOutputs;
        }
        
        public void SetRelayOutputSettings(RelayOutput RelayOutput) {
            base.Channel.SetRelayOutputSettings(RelayOutput);
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetRelayOutputStateResponse DeviceIOPort.SetRelayOutputState(SetRelayOutputStateRequest request) {
            return base.Channel.SetRelayOutputState(request);
        }
        
        public void SetRelayOutputState(string RelayOutputToken, RelayLogicalState LogicalState) {
            SetRelayOutputStateRequest inValue = new SetRelayOutputStateRequest();
            inValue.RelayOutputToken = RelayOutputToken;
            inValue.LogicalState = LogicalState;
            ((DeviceIOPort)(this)).SetRelayOutputState(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetDigitalInputsResponse DeviceIOPort.GetDigitalInputs(GetDigitalInputsRequest request) {
            return base.Channel.GetDigitalInputs(request);
        }
        
        public DigitalInput[] GetDigitalInputs() {
            GetDigitalInputsRequest inValue = new GetDigitalInputsRequest();
            GetDigitalInputsResponse retVal = ((DeviceIOPort)(this)).GetDigitalInputs(inValue);
            return retVal.DigitalInputs;
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetSerialPortsResponse DeviceIOPort.GetSerialPorts(GetSerialPortsRequest request) {
            return base.Channel.GetSerialPorts(request);
        }

        public SerialPort[] GetSerialPorts() {
            GetSerialPortsRequest inValue = new GetSerialPortsRequest();
            GetSerialPortsResponse retVal = ((DeviceIOPort)(this)).GetSerialPorts(inValue);
            return retVal.SerialPort;
        }
        
        public SerialPortConfiguration GetSerialPortConfiguration(string SerialPortToken) {
            return base.Channel.GetSerialPortConfiguration(SerialPortToken);
        }
        
        public void SetSerialPortConfiguration(SerialPortConfiguration SerialPortConfiguration, bool ForcePersistance) {
            base.Channel.SetSerialPortConfiguration(SerialPortConfiguration, ForcePersistance);
        }
        
        public SerialPortConfigurationOptions GetSerialPortConfigurationOptions(string SerialPortToken) {
            return base.Channel.GetSerialPortConfigurationOptions(SerialPortToken);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SendReceiveSerialCommandResponse DeviceIOPort.SendReceiveSerialCommand(SendReceiveSerialCommandRequest request) {
            return base.Channel.SendReceiveSerialCommand(request);
        }
        
        public void SendReceiveSerialCommand(ref SerialData SerialData, string TimeOut, string DataLength, string Delimiter) {
            SendReceiveSerialCommandRequest inValue = new SendReceiveSerialCommandRequest();
            inValue.SerialData = SerialData;
            inValue.TimeOut = TimeOut;
            inValue.DataLength = DataLength;
            inValue.Delimiter = Delimiter;
            SendReceiveSerialCommandResponse retVal = ((DeviceIOPort)(this)).SendReceiveSerialCommand(inValue);
            SerialData = retVal.SerialData;
        }
    }
}
