namespace Telvonex.Onvif.Api.DeviceIOServices
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/deviceIO/wsdl", ConfigurationName="Telvonex.Onvif.Api.DeviceIOServices.DeviceIOPort")]
    internal interface DeviceIOPort
    {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetServiceCapabilities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        Capabilities1 GetServiceCapabilities();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetRelayOutputOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RelayOutputOptions")]
        GetRelayOutputOptionsResponse GetRelayOutputOptions(GetRelayOutputOptionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioSources", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        GetAudioSourcesResponse GetAudioSources(GetAudioSourcesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioOutputs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        GetAudioOutputsResponse GetAudioOutputs(GetAudioOutputsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoSources", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        GetVideoSourcesResponse GetVideoSources(GetVideoSourcesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoOutputs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="VideoOutputs")]
        GetVideoOutputsResponse GetVideoOutputs(GetVideoOutputsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoSourceConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="VideoSourceConfiguration")]
        GetVideoSourceConfigurationResponse GetVideoSourceConfiguration(GetVideoSourceConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoOutputConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="VideoOutputConfiguration")]
        GetVideoOutputConfigurationResponse GetVideoOutputConfiguration(GetVideoOutputConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioSourceConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AudioSourceConfiguration")]
        GetAudioSourceConfigurationResponse GetAudioSourceConfiguration(GetAudioSourceConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioOutputConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AudioOutputConfiguration")]
        GetAudioOutputConfigurationResponse GetAudioOutputConfiguration(GetAudioOutputConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetVideoSourceConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SetVideoSourceConfigurationResponse SetVideoSourceConfiguration(SetVideoSourceConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetVideoOutputConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SetVideoOutputConfigurationResponse SetVideoOutputConfiguration(SetVideoOutputConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetAudioSourceConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SetAudioSourceConfigurationResponse SetAudioSourceConfiguration(SetAudioSourceConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetAudioOutputConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SetAudioOutputConfigurationResponse SetAudioOutputConfiguration(SetAudioOutputConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoSourceConfigurationOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="VideoSourceConfigurationOptions")]
        GetVideoSourceConfigurationOptionsResponse GetVideoSourceConfigurationOptions(GetVideoSourceConfigurationOptionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetVideoOutputConfigurationOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="VideoOutputConfigurationOptions")]
        GetVideoOutputConfigurationOptionsResponse GetVideoOutputConfigurationOptions(GetVideoOutputConfigurationOptionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioSourceConfigurationOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AudioSourceOptions")]
        GetAudioSourceConfigurationOptionsResponse GetAudioSourceConfigurationOptions(GetAudioSourceConfigurationOptionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetAudioOutputConfigurationOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AudioOutputOptions")]
        GetAudioOutputConfigurationOptionsResponse GetAudioOutputConfigurationOptions(GetAudioOutputConfigurationOptionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetRelayOutputs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        GetRelayOutputsResponse GetRelayOutputs(GetRelayOutputsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetRelayOutputSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        void SetRelayOutputSettings(RelayOutput RelayOutput);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetRelayOutputState", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SetRelayOutputStateResponse SetRelayOutputState(SetRelayOutputStateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetDigitalInputs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="DigitalInputs")]
        GetDigitalInputsResponse GetDigitalInputs(GetDigitalInputsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetSerialPorts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SerialPort")]
        GetSerialPortsResponse GetSerialPorts(GetSerialPortsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetSerialPortConfigurations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SerialPortConfiguration")]
        SerialPortConfiguration GetSerialPortConfiguration(string SerialPortToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SetSerialPortConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        void SetSerialPortConfiguration(SerialPortConfiguration SerialPortConfiguration, bool ForcePersistance);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/GetSerialPortConfigurationOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SerialPortOptions")]
        SerialPortConfigurationOptions GetSerialPortConfigurationOptions(string SerialPortToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/deviceio/wsdl/SendReceiveSerialCommand", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        SendReceiveSerialCommandResponse SendReceiveSerialCommand(SendReceiveSerialCommandRequest request);
    }
}
