namespace Telvonex.Onvif.Api.EventServices {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/events/wsdl", ConfigurationName="Telvonex.Onvif.Api.EventServices.EventPortType")]
    internal interface EventPortType {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/GetServiceCapabilitiesRequest", ReplyAction="http://www.onvif.org/ver10/events/wsdl/EventPortType/GetServiceCapabilitiesRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        Telvonex.Onvif.Api.EventServices.Capabilities3 GetServiceCapabilities();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionReque" +
            "st", ReplyAction="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.ResourceUnknownFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="ResourceUnknownFault", Namespace="http://docs.oasis-open.org/wsrf/r-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.InvalidFilterFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="InvalidFilterFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.TopicExpressionDialectUnknownFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="TopicExpressionDialectUnknownFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.InvalidTopicExpressionFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="InvalidTopicExpressionFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.TopicNotSupportedFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="TopicNotSupportedFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.InvalidProducerPropertiesExpressionFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="InvalidProducerPropertiesExpressionFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.InvalidMessageContentExpressionFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="InvalidMessageContentExpressionFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.UnacceptableInitialTerminationTimeFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="UnacceptableInitialTerminationTimeFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.UnrecognizedPolicyRequestFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="UnrecognizedPolicyRequestFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.UnsupportedPolicyRequestFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="UnsupportedPolicyRequestFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.NotifyMessageNotSupportedFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="NotifyMessageNotSupportedFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.SubscribeCreationFailedFaultType), Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/CreatePullPointSubscriptionRequ" +
            "est", Name="SubscribeCreationFailedFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SubscriptionReference")]
        Telvonex.Onvif.Api.EventServices.CreatePullPointSubscriptionResponse CreatePullPointSubscription(Telvonex.Onvif.Api.EventServices.CreatePullPointSubscriptionRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/EventPortType/GetEventPropertiesRequest", ReplyAction="http://www.onvif.org/ver10/events/wsdl/EventPortType/GetEventPropertiesRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="TopicNamespaceLocation")]
        Telvonex.Onvif.Api.EventServices.GetEventPropertiesResponse GetEventProperties(Telvonex.Onvif.Api.EventServices.GetEventPropertiesRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/events/wsdl", ConfigurationName="Telvonex.Onvif.Api.EventServices.PullPointSubscription")]
    internal interface PullPointSubscription {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/PullMessagesRequest", ReplyAction="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/PullMessagesRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telvonex.Onvif.Api.EventServices.PullMessagesFaultResponse), Action="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/PullMessages/Faul" +
            "t/PullMessagesFaultResponse", Name="PullMessagesFaultResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="CurrentTime")]
        Telvonex.Onvif.Api.EventServices.PullMessagesResponse PullMessages(Telvonex.Onvif.Api.EventServices.PullMessagesRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/SeekRequest", ReplyAction="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/SeekResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        Telvonex.Onvif.Api.EventServices.SeekResponse Seek(Telvonex.Onvif.Api.EventServices.SeekRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/SetSynchronizationPoin" +
            "tRequest", ReplyAction="http://www.onvif.org/ver10/events/wsdl/PullPointSubscription/SetSynchroniza" +
            "tionPointResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.EventServices.DeviceEntity))]
        void SetSynchronizationPoint();
    }
}
