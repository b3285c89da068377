namespace Telvonex.Onvif.Api.DisplayServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDisplayOptionsResponse", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class GetDisplayOptionsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public Telvonex.Onvif.Api.DisplayServices.LayoutOptions LayoutOptions;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        public Telvonex.Onvif.Api.DisplayServices.CodingCapabilities CodingCapabilities;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public GetDisplayOptionsResponse() {
        }

        public GetDisplayOptionsResponse(Telvonex.Onvif.Api.DisplayServices.LayoutOptions LayoutOptions, Telvonex.Onvif.Api.DisplayServices.CodingCapabilities CodingCapabilities, System.Xml.XmlElement[] Any) {
            this.LayoutOptions = LayoutOptions;
            this.CodingCapabilities = CodingCapabilities;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPaneConfigurations", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class GetPaneConfigurationsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public GetPaneConfigurationsRequest() {
        }

        public GetPaneConfigurationsRequest(string VideoOutput, System.Xml.XmlElement[] Any) {
            this.VideoOutput = VideoOutput;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPaneConfiguration", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class GetPaneConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        public string Pane;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public GetPaneConfigurationRequest() {
        }

        public GetPaneConfigurationRequest(string VideoOutput, string Pane, System.Xml.XmlElement[] Any) {
            this.VideoOutput = VideoOutput;
            this.Pane = Pane;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetPaneConfigurationResponse", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class GetPaneConfigurationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public GetPaneConfigurationResponse() {
        }

        public GetPaneConfigurationResponse(Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration, System.Xml.XmlElement[] Any) {
            this.PaneConfiguration = PaneConfiguration;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetPaneConfigurations", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class SetPaneConfigurationsRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute("PaneConfiguration")]
        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration[] PaneConfiguration;

        public SetPaneConfigurationsRequest() {
        }

        public SetPaneConfigurationsRequest(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration[] PaneConfiguration) {
            this.VideoOutput = VideoOutput;
            this.PaneConfiguration = PaneConfiguration;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetPaneConfiguration", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class SetPaneConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public SetPaneConfigurationRequest() {
        }

        public SetPaneConfigurationRequest(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration, System.Xml.XmlElement[] Any) {
            this.VideoOutput = VideoOutput;
            this.PaneConfiguration = PaneConfiguration;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreatePaneConfiguration", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class CreatePaneConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public CreatePaneConfigurationRequest() {
        }

        public CreatePaneConfigurationRequest(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration, System.Xml.XmlElement[] Any) {
            this.VideoOutput = VideoOutput;
            this.PaneConfiguration = PaneConfiguration;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreatePaneConfigurationResponse", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class CreatePaneConfigurationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string PaneToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public CreatePaneConfigurationResponse() {
        }

        public CreatePaneConfigurationResponse(string PaneToken, System.Xml.XmlElement[] Any) {
            this.PaneToken = PaneToken;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DeletePaneConfiguration", WrapperNamespace = "http://www.onvif.org/ver10/display/wsdl", IsWrapped = true)]
    internal class DeletePaneConfigurationRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 0)]
        public string VideoOutput;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/display/wsdl", Order = 1)]
        public string PaneToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        public DeletePaneConfigurationRequest() {
        }

        public DeletePaneConfigurationRequest(string VideoOutput, string PaneToken, System.Xml.XmlElement[] Any) {
            this.VideoOutput = VideoOutput;
            this.PaneToken = PaneToken;
            this.Any = Any;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class DisplayPortClient : System.ServiceModel.ClientBase<DisplayPort>, DisplayPort {

        public DisplayPortClient() {
        }

        public DisplayPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public DisplayPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DisplayPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DisplayPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public Telvonex.Onvif.Api.DisplayServices.Capabilities2 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.GetLayoutResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.GetLayout(Telvonex.Onvif.Api.DisplayServices.GetLayoutRequest request) {
            return base.Channel.GetLayout(request);
        }

        public Layout GetLayout(string VideoOutput, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.GetLayoutRequest inValue = new Telvonex.Onvif.Api.DisplayServices.GetLayoutRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.GetLayoutResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).GetLayout(inValue);
            Any = retVal.Any;
            return retVal.Layout;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.SetLayoutResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.SetLayout(Telvonex.Onvif.Api.DisplayServices.SetLayoutRequest request) {
            return base.Channel.SetLayout(request);
        }

        public void SetLayout(string VideoOutput, Layout Layout, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.SetLayoutRequest inValue = new Telvonex.Onvif.Api.DisplayServices.SetLayoutRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.Layout = Layout;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.SetLayoutResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).SetLayout(inValue);
            Any = retVal.Any;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.GetDisplayOptions(Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsRequest request) {
            return base.Channel.GetDisplayOptions(request);
        }

        public Telvonex.Onvif.Api.DisplayServices.LayoutOptions GetDisplayOptions(string VideoOutput, ref System.Xml.XmlElement[] Any, out Telvonex.Onvif.Api.DisplayServices.CodingCapabilities CodingCapabilities) {
            Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsRequest inValue = new Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.GetDisplayOptionsResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).GetDisplayOptions(inValue);
            CodingCapabilities = retVal.CodingCapabilities;
            Any = retVal.Any;
            return retVal.LayoutOptions;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.GetPaneConfigurations(Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsRequest request) {
            return base.Channel.GetPaneConfigurations(request);
        }

        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration[] GetPaneConfigurations(string VideoOutput, System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsRequest inValue = new Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationsResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).GetPaneConfigurations(inValue);
            return retVal.PaneConfiguration;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.GetPaneConfiguration(Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationRequest request) {
            return base.Channel.GetPaneConfiguration(request);
        }

        public Telvonex.Onvif.Api.DisplayServices.PaneConfiguration GetPaneConfiguration(string VideoOutput, string Pane, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationRequest inValue = new Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.Pane = Pane;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.GetPaneConfigurationResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).GetPaneConfiguration(inValue);
            Any = retVal.Any;
            return retVal.PaneConfiguration;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.SetPaneConfigurations(Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsRequest request) {
            return base.Channel.SetPaneConfigurations(request);
        }

        public System.Xml.XmlElement[] SetPaneConfigurations(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration[] PaneConfiguration) {
            Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsRequest inValue = new Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.PaneConfiguration = PaneConfiguration;
            Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationsResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).SetPaneConfigurations(inValue);
            return retVal.Any;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.SetPaneConfiguration(Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationRequest request) {
            return base.Channel.SetPaneConfiguration(request);
        }

        public void SetPaneConfiguration(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationRequest inValue = new Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.PaneConfiguration = PaneConfiguration;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.SetPaneConfigurationResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).SetPaneConfiguration(inValue);
            Any = retVal.Any;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.CreatePaneConfiguration(Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationRequest request) {
            return base.Channel.CreatePaneConfiguration(request);
        }

        public string CreatePaneConfiguration(string VideoOutput, Telvonex.Onvif.Api.DisplayServices.PaneConfiguration PaneConfiguration, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationRequest inValue = new Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.PaneConfiguration = PaneConfiguration;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.CreatePaneConfigurationResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).CreatePaneConfiguration(inValue);
            Any = retVal.Any;
            return retVal.PaneToken;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationResponse Telvonex.Onvif.Api.DisplayServices.DisplayPort.DeletePaneConfiguration(Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationRequest request) {
            return base.Channel.DeletePaneConfiguration(request);
        }

        public void DeletePaneConfiguration(string VideoOutput, string PaneToken, ref System.Xml.XmlElement[] Any) {
            Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationRequest inValue = new Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationRequest();
            inValue.VideoOutput = VideoOutput;
            inValue.PaneToken = PaneToken;
            inValue.Any = Any;
            Telvonex.Onvif.Api.DisplayServices.DeletePaneConfigurationResponse retVal = ((Telvonex.Onvif.Api.DisplayServices.DisplayPort)(this)).DeletePaneConfiguration(inValue);
            Any = retVal.Any;
        }
    }
}
