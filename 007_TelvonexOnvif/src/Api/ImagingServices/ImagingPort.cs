namespace Telvonex.Onvif.Api.ImagingServices {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.onvif.org/ver20/imaging/wsdl", ConfigurationName="Telvonex.Onvif.Api.ImagingServices.ImagingPort")]
    internal interface ImagingPort {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/GetServiceCapabilities", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        Telvonex.Onvif.Api.ImagingServices.Capabilities10 GetServiceCapabilities();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/GetImagingSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ImagingSettings")]
        Telvonex.Onvif.Api.ImagingServices.ImagingSettings20 GetImagingSettings(string VideoSourceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/SetImagingSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        void SetImagingSettings(string VideoSourceToken, Telvonex.Onvif.Api.ImagingServices.ImagingSettings20 ImagingSettings, bool ForcePersistence);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/GetOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ImagingOptions")]
        Telvonex.Onvif.Api.ImagingServices.ImagingOptions20 GetOptions(string VideoSourceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/Move", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        void Move(string VideoSourceToken, Telvonex.Onvif.Api.ImagingServices.FocusMove Focus);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/GetMoveOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="MoveOptions")]
        Telvonex.Onvif.Api.ImagingServices.MoveOptions20 GetMoveOptions(string VideoSourceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/FocusStop", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        void Stop(string VideoSourceToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://www.onvif.org/ver20/imaging/wsdl/GetStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.MessageDescription))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ExtensibleDocumented))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.ConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Telvonex.Onvif.Api.ImagingServices.DeviceEntity))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Status")]
        Telvonex.Onvif.Api.ImagingServices.ImagingStatus20 GetStatus(string VideoSourceToken);
    }
}
