namespace Telvonex.Onvif.Api.WSBaseNotificationServices
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://docs.oasis-open.org/wsn/bw-2", ConfigurationName = "Telvonex.Onvif.Api.WSBaseNotificationServices.CreatePullPoint")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface CreatePullPoint
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://docs.oasis-open.org/wsn/bw-2/CreatePullPoint/CreatePullPointRequest", ReplyAction = "*")]
        [System.ServiceModel.FaultContractAttribute(typeof(UnableToCreatePullPointFaultType), Action = "http://docs.oasis-open.org/wsn/bw-2/CreatePullPoint/CreatePullPointRequest", Name = "UnableToCreatePullPointFault", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DeviceEntity))]
        CreatePullPointResponse CreatePullPoint(CreatePullPointRequest request);
    }
}
