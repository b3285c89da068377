// ONVIF PTZ service (http://www.onvif.org/ver20/ptz/wsdl): the contract PTZClient (Onvif.cs) calls,
// written from those calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api.PtzServices {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [ServiceContract(Namespace = Ns.Ptz, ConfigurationName = "Telvonex.Onvif.Api.PtzServices.PTZ")]
    public interface PTZ {
        [OperationContract(Action = Ns.Ptz + "/GetServiceCapabilities", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Capabilities")]
        Capabilities11 GetServiceCapabilities();
        [OperationContract(Action = Ns.Ptz + "/GetNodes", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetNodesResponse GetNodes(GetNodesRequest request);
        [OperationContract(Action = Ns.Ptz + "/GetNode", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZNode")]
        PTZNode GetNode(string NodeToken);
        [OperationContract(Action = Ns.Ptz + "/GetConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZConfiguration")]
        PTZConfiguration GetConfiguration(string PTZConfigurationToken);
        [OperationContract(Action = Ns.Ptz + "/GetConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetConfigurationsResponse GetConfigurations(GetConfigurationsRequest request);
        [OperationContract(Action = Ns.Ptz + "/SetConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetConfiguration(PTZConfiguration PTZConfiguration, bool ForcePersistence);
        [OperationContract(Action = Ns.Ptz + "/GetConfigurationOptions", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZConfigurationOptions")]
        PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken);
        [OperationContract(Action = Ns.Ptz + "/SendAuxiliaryCommand", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "AuxiliaryResponse")]
        string SendAuxiliaryCommand(string ProfileToken, string AuxiliaryData);
        [OperationContract(Action = Ns.Ptz + "/GetPresets", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetPresetsResponse GetPresets(GetPresetsRequest request);
        [OperationContract(Action = Ns.Ptz + "/SetPreset", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetPreset(string ProfileToken, string PresetName, ref string PresetToken);
        [OperationContract(Action = Ns.Ptz + "/RemovePreset", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemovePreset(string ProfileToken, string PresetToken);
        [OperationContract(Action = Ns.Ptz + "/GotoPreset", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void GotoPreset(string ProfileToken, string PresetToken, PTZSpeed Speed);
        [OperationContract(Action = Ns.Ptz + "/GotoHomePosition", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void GotoHomePosition(string ProfileToken, PTZSpeed Speed);
        [OperationContract(Action = Ns.Ptz + "/SetHomePosition", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetHomePosition(string ProfileToken);
        [OperationContract(Action = Ns.Ptz + "/ContinuousMove", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        ContinuousMoveResponse ContinuousMove(ContinuousMoveRequest request);
        [OperationContract(Action = Ns.Ptz + "/RelativeMove", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RelativeMove(string ProfileToken, PTZVector Translation, PTZSpeed Speed);
        [OperationContract(Action = Ns.Ptz + "/GetStatus", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZStatus")]
        PTZStatus GetStatus(string ProfileToken);
        [OperationContract(Action = Ns.Ptz + "/AbsoluteMove", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AbsoluteMove(string ProfileToken, PTZVector Position, PTZSpeed Speed);
        [OperationContract(Action = Ns.Ptz + "/Stop", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void Stop(string ProfileToken, bool PanTilt, bool Zoom);
        [OperationContract(Action = Ns.Ptz + "/GetPresetTours", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetPresetToursResponse GetPresetTours(GetPresetToursRequest request);
        [OperationContract(Action = Ns.Ptz + "/GetPresetTour", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PresetTour")]
        PresetTour GetPresetTour(string ProfileToken, string PresetTourToken);
        [OperationContract(Action = Ns.Ptz + "/GetPresetTourOptions", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Options")]
        PTZPresetTourOptions GetPresetTourOptions(string ProfileToken, string PresetTourToken);
        [OperationContract(Action = Ns.Ptz + "/CreatePresetTour", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PresetTourToken")]
        string CreatePresetTour(string ProfileToken);
        [OperationContract(Action = Ns.Ptz + "/ModifyPresetTour", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void ModifyPresetTour(string ProfileToken, PresetTour PresetTour);
        [OperationContract(Action = Ns.Ptz + "/OperatePresetTour", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void OperatePresetTour(string ProfileToken, string PresetTourToken, PTZPresetTourOperation Operation);
        [OperationContract(Action = Ns.Ptz + "/RemovePresetTour", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemovePresetTour(string ProfileToken, string PresetTourToken);
        [OperationContract(Action = Ns.Ptz + "/GetCompatibleConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleConfigurationsResponse GetCompatibleConfigurations(GetCompatibleConfigurationsRequest request);
    }

    [XmlType(Namespace = Ns.Ptz)] public partial class Capabilities11 { [XmlAttribute] public bool EFlip; [XmlAttribute] public bool Reverse; }

    [MessageContract(WrapperName = "GetNodes", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetNodesRequest {
    }
    [MessageContract(WrapperName = "GetNodesResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetNodesResponse {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] [XmlElement("PTZNode")] public PTZNode[] PTZNode;
    }
    [MessageContract(WrapperName = "GetConfigurations", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetConfigurationsRequest {
    }
    [MessageContract(WrapperName = "GetConfigurationsResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetConfigurationsResponse {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] [XmlElement("PTZConfiguration")] public PTZConfiguration[] PTZConfiguration;
    }
    [MessageContract(WrapperName = "GetPresets", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetPresetsRequest {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] public string ProfileToken;
        public GetPresetsRequest() { }
        public GetPresetsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetPresetsResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetPresetsResponse {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] [XmlElement("Preset")] public PTZPreset[] Preset;
    }
    [MessageContract(WrapperName = "ContinuousMove", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class ContinuousMoveRequest {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] public string ProfileToken;
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 1)] public PTZSpeed Velocity;
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 2)] public string Timeout;
        public ContinuousMoveRequest() { }
        public ContinuousMoveRequest(string ProfileToken, PTZSpeed Velocity, string Timeout) { this.ProfileToken = ProfileToken; this.Velocity = Velocity; this.Timeout = Timeout; }
    }
    [MessageContract(WrapperName = "ContinuousMoveResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class ContinuousMoveResponse {
    }
    [MessageContract(WrapperName = "GetPresetTours", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetPresetToursRequest {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] public string ProfileToken;
        public GetPresetToursRequest() { }
        public GetPresetToursRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetPresetToursResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetPresetToursResponse {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] [XmlElement("PresetTour")] public PresetTour[] PresetTour;
    }
    [MessageContract(WrapperName = "GetCompatibleConfigurations", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetCompatibleConfigurationsRequest {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] public string ProfileToken;
        public GetCompatibleConfigurationsRequest() { }
        public GetCompatibleConfigurationsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetCompatibleConfigurationsResponse", WrapperNamespace = Ns.Ptz, IsWrapped = true)]
    public partial class GetCompatibleConfigurationsResponse {
        [MessageBodyMember(Namespace = Ns.Ptz, Order = 0)] [XmlElement("PTZConfiguration")] public PTZConfiguration[] PTZConfiguration;
    }
}
