namespace Telvonex.Onvif.Api.RemoteDiscoveryServices
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.onvif.org/ver10/network/wsdl", ConfigurationName = "Telvonex.Onvif.Api.RemoteDiscoveryServices.DiscoveryLookupPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface DiscoveryLookupPort
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://www.onvif.org/ver10/network/wsdl/Probe", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "ProbeMatch")]
        ProbeResponse Probe(ProbeRequest request);
    }

    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.onvif.org/ver10/network/wsdl", ConfigurationName = "Telvonex.Onvif.Api.RemoteDiscoveryServices.RemoteDiscoveryPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface RemoteDiscoveryPort
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://www.onvif.org/ver10/network/wsdl/Hello", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        HelloResponse Hello(HelloRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://www.onvif.org/ver10/network/wsdl/Bye", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        ByeResponse Bye(ByeRequest request);
    }
}
