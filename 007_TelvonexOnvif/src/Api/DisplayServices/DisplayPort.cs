namespace Telvonex.Onvif.Api.DisplayServices {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver10/display/wsdl", ConfigurationName="Telvonex.Onvif.Api.DisplayServices.DisplayPort")]
    internal interface DisplayPort {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/GetServiceCapabilities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        Telvonex.Onvif.Api.DisplayServices.Capabilities2 GetServiceCapabilities();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/GetLayout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Layout")]
        Telvonex.Onvif.Api.DisplayServices.GetLayoutResponse GetLayout(Telvonex.Onvif.Api.DisplayServices.GetLayoutRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/SetLayout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        Telvonex.Onvif.Api.DisplayServices.SetLayoutResponse SetLayout(Telvonex.Onvif.Api.DisplayServices.SetLayoutRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/GetDisplayOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="LayoutOptions")]
        Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsResponse GetDisplayOptions(Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/GetPaneConfigurations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PaneConfiguration")]
        Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsResponse GetPaneConfigurations(Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/GetPaneConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PaneConfiguration")]
        Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationResponse GetPaneConfiguration(Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/SetPaneConfigurations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Any")]
        Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsResponse SetPaneConfigurations(Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/SetPaneConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationResponse SetPaneConfiguration(Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/CreatePaneConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PaneToken")]
        Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationResponse CreatePaneConfiguration(Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver10/display/wsdl/DeletePaneConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.DisplayServices.DeviceEntity))]
        Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationResponse DeletePaneConfiguration(Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationRequest request);
    }
}
