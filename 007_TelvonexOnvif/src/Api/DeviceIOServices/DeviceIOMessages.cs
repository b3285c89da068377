// ONVIF DeviceIO service (http://www.onvif.org/ver10/deviceIO/wsdl): the message contracts and types
// DeviceIOPort and its client use, written from those calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api.DeviceIOServices {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.DeviceIO)] public partial class Capabilities1 { [XmlAttribute] public int VideoSources; [XmlAttribute] public int VideoOutputs; [XmlAttribute] public int AudioSources; [XmlAttribute] public int AudioOutputs; [XmlAttribute] public int RelayOutputs; [XmlAttribute] public int DigitalInputs; [XmlAttribute] public int SerialPorts; }
    [XmlType(Namespace = Ns.DeviceIO)] public enum SerialPortType { RS232, RS422HalfDuplex, RS422FullDuplex, RS485HalfDuplex, RS485FullDuplex, Generic }
    [XmlType(Namespace = Ns.DeviceIO)] public partial class SerialPortConfiguration { public int BaudRate; public int CharacterLength; public float StopBit; [XmlAttribute] public string token; [XmlAttribute] public SerialPortType type; }
    [XmlType(Namespace = Ns.DeviceIO)] public partial class SerialPortConfigurationOptions { [XmlAttribute] public string token; }

    [MessageContract(WrapperName = "GetDigitalInputs", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetDigitalInputsRequest {
    }
    [MessageContract(WrapperName = "GetDigitalInputsResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetDigitalInputsResponse {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] [XmlElement("DigitalInputs")] public DigitalInput[] DigitalInputs;
    }
    [MessageContract(WrapperName = "GetRelayOutputOptions", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetRelayOutputOptionsRequest {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] public string RelayOutputToken;
    }
    [MessageContract(WrapperName = "GetRelayOutputOptionsResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetRelayOutputOptionsResponse {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] [XmlElement("RelayOutputOptions")] public RelayOutputOptions[] RelayOutputOptions;
    }
    [MessageContract(WrapperName = "GetSerialPorts", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetSerialPortsRequest {
    }
    [MessageContract(WrapperName = "GetSerialPortsResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetSerialPortsResponse {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] [XmlElement("SerialPort")] public SerialPort[] SerialPort;
    }
    [MessageContract(WrapperName = "GetVideoOutputs", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetVideoOutputsRequest {
    }
    [MessageContract(WrapperName = "GetVideoOutputsResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class GetVideoOutputsResponse {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] [XmlElement("VideoOutputs")] public VideoOutput[] VideoOutputs;
    }
    [MessageContract(WrapperName = "SendReceiveSerialCommandResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SendReceiveSerialCommandResponse {
        [MessageBodyMember(Namespace = Ns.DeviceIO, Order = 0)] public SerialData SerialData;
    }
    [MessageContract(WrapperName = "SetRelayOutputStateResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SetRelayOutputStateResponse {
    }
    [MessageContract(WrapperName = "SetVideoSourceConfigurationResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SetVideoSourceConfigurationResponse {
        [MessageBodyMember(Namespace = "", Order = 0)] [XmlAnyElement] public System.Xml.XmlElement[] Any;
    }
    [MessageContract(WrapperName = "SetVideoOutputConfigurationResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SetVideoOutputConfigurationResponse {
        [MessageBodyMember(Namespace = "", Order = 0)] [XmlAnyElement] public System.Xml.XmlElement[] Any;
    }
    [MessageContract(WrapperName = "SetAudioSourceConfigurationResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SetAudioSourceConfigurationResponse {
        [MessageBodyMember(Namespace = "", Order = 0)] [XmlAnyElement] public System.Xml.XmlElement[] Any;
    }
    [MessageContract(WrapperName = "SetAudioOutputConfigurationResponse", WrapperNamespace = Ns.DeviceIO, IsWrapped = true)]
    public partial class SetAudioOutputConfigurationResponse {
        [MessageBodyMember(Namespace = "", Order = 0)] [XmlAnyElement] public System.Xml.XmlElement[] Any;
    }
}
