namespace Telvonex.Onvif.Api.PtzServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class PTZClient : System.ServiceModel.ClientBase<PTZ>, PTZ {
        public PTZClient() {
        }
        public PTZClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public PTZClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public PTZClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public PTZClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        public Capabilities11 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetNodesResponse PTZ.GetNodes(GetNodesRequest request) {
            return base.Channel.GetNodes(request);
        }
        public PTZNode[] GetNodes() {
            GetNodesRequest inValue = new GetNodesRequest();
            return ((PTZ)(this)).GetNodes(inValue).PTZNode;
        }

        public PTZNode GetNode(string NodeToken) {
            return base.Channel.GetNode(NodeToken);
        }
        public PTZConfiguration GetConfiguration(string PTZConfigurationToken) {
            return base.Channel.GetConfiguration(PTZConfigurationToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetConfigurationsResponse PTZ.GetConfigurations(GetConfigurationsRequest request) {
            return base.Channel.GetConfigurations(request);
        }
        public PTZConfiguration[] GetConfigurations() {
            GetConfigurationsRequest inValue = new GetConfigurationsRequest();
            return ((PTZ)(this)).GetConfigurations(inValue).PTZConfiguration;
        }
        public void SetConfiguration(PTZConfiguration PTZConfiguration, bool ForcePersistence) {
            base.Channel.SetConfiguration(PTZConfiguration, ForcePersistence);
        }
        public PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken) {
            return base.Channel.GetConfigurationOptions(ConfigurationToken);
        }
        public string SendAuxiliaryCommand(string ProfileToken, string AuxiliaryData) {
            return base.Channel.SendAuxiliaryCommand(ProfileToken, AuxiliaryData);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPresetsResponse PTZ.GetPresets(GetPresetsRequest request) {
            return base.Channel.GetPresets(request);
        }
        public PTZPreset[] GetPresets(string ProfileToken) {
            GetPresetsRequest inValue = new GetPresetsRequest();
            inValue.ProfileToken = ProfileToken;
            return ((PTZ)(this)).GetPresets(inValue).Preset;
        }
        public void SetPreset(string ProfileToken, string PresetName, ref string PresetToken) {
            base.Channel.SetPreset(ProfileToken, PresetName, ref PresetToken);
        }
        public void RemovePreset(string ProfileToken, string PresetToken) {
            base.Channel.RemovePreset(ProfileToken, PresetToken);
        }
        public void GotoPreset(string ProfileToken, string PresetToken, PTZSpeed Speed) {
            base.Channel.GotoPreset(ProfileToken, PresetToken, Speed);
        }
        public void GotoHomePosition(string ProfileToken, PTZSpeed Speed) {
            base.Channel.GotoHomePosition(ProfileToken, Speed);
        }
        public void SetHomePosition(string ProfileToken) {
            base.Channel.SetHomePosition(ProfileToken);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ContinuousMoveResponse PTZ.ContinuousMove(ContinuousMoveRequest request) {
            return base.Channel.ContinuousMove(request);
        }
        public void ContinuousMove(string ProfileToken, PTZSpeed Velocity, string Timeout) {
            ContinuousMoveRequest inValue = new ContinuousMoveRequest();
            inValue.ProfileToken = ProfileToken;
            inValue.Velocity = Velocity;
            inValue.Timeout = Timeout;
            ((PTZ)(this)).ContinuousMove(inValue);
        }
        public void RelativeMove(string ProfileToken, PTZVector Translation, PTZSpeed Speed) {
            base.Channel.RelativeMove(ProfileToken, Translation, Speed);
        }
        public PTZStatus GetStatus(string ProfileToken) {
            return base.Channel.GetStatus(ProfileToken);
        }
        public void AbsoluteMove(string ProfileToken, PTZVector Position, PTZSpeed Speed) {
            base.Channel.AbsoluteMove(ProfileToken, Position, Speed);
        }
        public void Stop(string ProfileToken, bool PanTilt, bool Zoom) {
            base.Channel.Stop(ProfileToken, PanTilt, Zoom);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPresetToursResponse PTZ.GetPresetTours(GetPresetToursRequest request) {
            return base.Channel.GetPresetTours(request);
        }
        public PresetTour[] GetPresetTours(string ProfileToken) {
            GetPresetToursRequest inValue = new GetPresetToursRequest();
            inValue.ProfileToken = ProfileToken;
            return ((PTZ)(this)).GetPresetTours(inValue).PresetTour;
        }
        public PresetTour GetPresetTour(string ProfileToken, string PresetTourToken) {
            return base.Channel.GetPresetTour(ProfileToken, PresetTourToken);
        }
        public PTZPresetTourOptions GetPresetTourOptions(string ProfileToken, string PresetTourToken) {
            return base.Channel.GetPresetTourOptions(ProfileToken, PresetTourToken);
        }
        public string CreatePresetTour(string ProfileToken) {
            return base.Channel.CreatePresetTour(ProfileToken);
        }
        public void ModifyPresetTour(string ProfileToken, PresetTour PresetTour) {
            base.Channel.ModifyPresetTour(ProfileToken, PresetTour);
        }
        public void OperatePresetTour(string ProfileToken, string PresetTourToken, PTZPresetTourOperation Operation) {
            base.Channel.OperatePresetTour(ProfileToken, PresetTourToken, Operation);
        }
        public void RemovePresetTour(string ProfileToken, string PresetTourToken) {
            base.Channel.RemovePresetTour(ProfileToken, PresetTourToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCompatibleConfigurationsResponse PTZ.GetCompatibleConfigurations(GetCompatibleConfigurationsRequest request) {
            return base.Channel.GetCompatibleConfigurations(request);
        }
        public PTZConfiguration[] GetCompatibleConfigurations(string ProfileToken) {
            GetCompatibleConfigurationsRequest inValue = new GetCompatibleConfigurationsRequest();
            inValue.ProfileToken = ProfileToken;
            return ((PTZ)(this)).GetCompatibleConfigurations(inValue).PTZConfiguration;
        }
    }
}

namespace Telvonex.Onvif.Api.ImagingServices {

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class ImagingPortClient : System.ServiceModel.ClientBase<ImagingPort>, ImagingPort {
        
        public ImagingPortClient() {
        }
        
        public ImagingPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ImagingPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ImagingPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ImagingPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities10 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        public ImagingSettings20 GetImagingSettings(string VideoSourceToken) {
            return base.Channel.GetImagingSettings(VideoSourceToken);
        }
        
        public void SetImagingSettings(string VideoSourceToken, ImagingSettings20 ImagingSettings, bool ForcePersistence) {
            base.Channel.SetImagingSettings(VideoSourceToken, ImagingSettings, ForcePersistence);
        }
        
        public ImagingOptions20 GetOptions(string VideoSourceToken) {
            return base.Channel.GetOptions(VideoSourceToken);
        }
        
        public void Move(string VideoSourceToken, FocusMove Focus) {
            base.Channel.Move(VideoSourceToken, Focus);
        }
        
        public MoveOptions20 GetMoveOptions(string VideoSourceToken) {
            return base.Channel.GetMoveOptions(VideoSourceToken);
        }
        
        public void Stop(string VideoSourceToken) {
            base.Channel.Stop(VideoSourceToken);
        }
        
        public ImagingStatus20 GetStatus(string VideoSourceToken) {
            return base.Channel.GetStatus(VideoSourceToken);
        }
    }
}

namespace Telvonex.Onvif.Api.AnalyticsServices {

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateRules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class CreateRulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("Rule")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public Config[] Rule;
        
        public CreateRulesRequest() {
        }
        
        public CreateRulesRequest(string ConfigurationToken, Config[] Rule) {
            this.ConfigurationToken = ConfigurationToken;
            this.Rule = Rule;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteRules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class DeleteRulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("RuleName")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public string[] RuleName;
        
        public DeleteRulesRequest() {
        }
        
        public DeleteRulesRequest(string ConfigurationToken, string[] RuleName) {
            this.ConfigurationToken = ConfigurationToken;
            this.RuleName = RuleName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyRules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class ModifyRulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("Rule")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public Config[] Rule;
        
        public ModifyRulesRequest() {
        }
        
        public ModifyRulesRequest(string ConfigurationToken, Config[] Rule) {
            this.ConfigurationToken = ConfigurationToken;
            this.Rule = Rule;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class RuleEnginePortClient : System.ServiceModel.ClientBase<RuleEnginePort>, RuleEnginePort {
        
        public RuleEnginePortClient() {
        }
        
        public RuleEnginePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RuleEnginePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RuleEnginePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RuleEnginePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public SupportedRules GetSupportedRules(string ConfigurationToken) {
            return base.Channel.GetSupportedRules(ConfigurationToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateRulesResponse RuleEnginePort.CreateRules(CreateRulesRequest request) {
            return base.Channel.CreateRules(request);
        }
        
        public void CreateRules(string ConfigurationToken, Config[] Rule) {
            CreateRulesRequest inValue = new CreateRulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.Rule = Rule;
            ((RuleEnginePort)(this)).CreateRules(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteRulesResponse RuleEnginePort.DeleteRules(DeleteRulesRequest request) {
            return base.Channel.DeleteRules(request);
        }
        
        public void DeleteRules(string ConfigurationToken, string[] RuleName) {
            DeleteRulesRequest inValue = new DeleteRulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.RuleName = RuleName;
            ((RuleEnginePort)(this)).DeleteRules(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRulesResponse RuleEnginePort.GetRules(GetRulesRequest request) {
            return base.Channel.GetRules(request);
        }
        
        public Config[] GetRules(string ConfigurationToken) {
            GetRulesRequest inValue = new GetRulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            return ((RuleEnginePort)(this)).GetRules(inValue).Rule;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ModifyRulesResponse RuleEnginePort.ModifyRules(ModifyRulesRequest request) {
            return base.Channel.ModifyRules(request);
        }
        
        public void ModifyRules(string ConfigurationToken, Config[] Rule) {
            ModifyRulesRequest inValue = new ModifyRulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.Rule = Rule;
            ((RuleEnginePort)(this)).ModifyRules(inValue);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateAnalyticsModules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class CreateAnalyticsModulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("AnalyticsModule")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public Config[] AnalyticsModule;
        
        public CreateAnalyticsModulesRequest() {
        }
        
        public CreateAnalyticsModulesRequest(string ConfigurationToken, Config[] AnalyticsModule) {
            this.ConfigurationToken = ConfigurationToken;
            this.AnalyticsModule = AnalyticsModule;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteAnalyticsModules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class DeleteAnalyticsModulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("AnalyticsModuleName")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public string[] AnalyticsModuleName;
        
        public DeleteAnalyticsModulesRequest() {
        }
        
        public DeleteAnalyticsModulesRequest(string ConfigurationToken, string[] AnalyticsModuleName) {
            this.ConfigurationToken = ConfigurationToken;
            this.AnalyticsModuleName = AnalyticsModuleName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyAnalyticsModules", WrapperNamespace="http://www.onvif.org/ver20/analytics/wsdl", IsWrapped=true)]
    internal partial class ModifyAnalyticsModulesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=0)]
        public string ConfigurationToken;
        
        [System.Xml.Serialization.XmlElementAttribute("AnalyticsModule")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver20/analytics/wsdl", Order=1)]
        public Config[] AnalyticsModule;
        
        public ModifyAnalyticsModulesRequest() {
        }
        
        public ModifyAnalyticsModulesRequest(string ConfigurationToken, Config[] AnalyticsModule) {
            this.ConfigurationToken = ConfigurationToken;
            this.AnalyticsModule = AnalyticsModule;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class AnalyticsEnginePortClient : System.ServiceModel.ClientBase<AnalyticsEnginePort>, AnalyticsEnginePort {
        
        public AnalyticsEnginePortClient() {
        }
        
        public AnalyticsEnginePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AnalyticsEnginePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnalyticsEnginePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnalyticsEnginePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities9 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        public SupportedAnalyticsModules GetSupportedAnalyticsModules(string ConfigurationToken) {
            return base.Channel.GetSupportedAnalyticsModules(ConfigurationToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateAnalyticsModulesResponse AnalyticsEnginePort.CreateAnalyticsModules(CreateAnalyticsModulesRequest request) {
            return base.Channel.CreateAnalyticsModules(request);
        }
        
        public void CreateAnalyticsModules(string ConfigurationToken, Config[] AnalyticsModule) {
            CreateAnalyticsModulesRequest inValue = new CreateAnalyticsModulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.AnalyticsModule = AnalyticsModule;
            ((AnalyticsEnginePort)(this)).CreateAnalyticsModules(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteAnalyticsModulesResponse AnalyticsEnginePort.DeleteAnalyticsModules(DeleteAnalyticsModulesRequest request) {
            return base.Channel.DeleteAnalyticsModules(request);
        }
        
        public void DeleteAnalyticsModules(string ConfigurationToken, string[] AnalyticsModuleName) {
            DeleteAnalyticsModulesRequest inValue = new DeleteAnalyticsModulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.AnalyticsModuleName = AnalyticsModuleName;
            ((AnalyticsEnginePort)(this)).DeleteAnalyticsModules(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAnalyticsModulesResponse AnalyticsEnginePort.GetAnalyticsModules(GetAnalyticsModulesRequest request) {
            return base.Channel.GetAnalyticsModules(request);
        }
        
        public Config[] GetAnalyticsModules(string ConfigurationToken) {
            GetAnalyticsModulesRequest inValue = new GetAnalyticsModulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            return ((AnalyticsEnginePort)(this)).GetAnalyticsModules(inValue).AnalyticsModule;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ModifyAnalyticsModulesResponse AnalyticsEnginePort.ModifyAnalyticsModules(ModifyAnalyticsModulesRequest request) {
            return base.Channel.ModifyAnalyticsModules(request);
        }
        
        public void ModifyAnalyticsModules(string ConfigurationToken, Config[] AnalyticsModule) {
            ModifyAnalyticsModulesRequest inValue = new ModifyAnalyticsModulesRequest();
            inValue.ConfigurationToken = ConfigurationToken;
            inValue.AnalyticsModule = AnalyticsModule;
            ((AnalyticsEnginePort)(this)).ModifyAnalyticsModules(inValue);
        }
    }
}

namespace Telvonex.Onvif.Api.SearchServices {

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMediaAttributes", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class GetMediaAttributesRequest {
        
        [System.Xml.Serialization.XmlElementAttribute("RecordingTokens")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public string[] RecordingTokens;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public System.DateTime Time;
        
        public GetMediaAttributesRequest() {
        }
        
        public GetMediaAttributesRequest(string[] RecordingTokens, System.DateTime Time) {
            this.RecordingTokens = RecordingTokens;
            this.Time = Time;
        }
    }
}
