// ONVIF media service (http://www.onvif.org/ver10/media/wsdl), the operations this assembly calls,
// written from those calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api.MediaServices {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [ServiceContract(Namespace = Ns.Media, ConfigurationName = "Telvonex.Onvif.Api.MediaServices.Media")]
    public interface Media {
        [OperationContract(Action = Ns.Media + "/GetServiceCapabilities", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Capabilities")]
        Capabilities4 GetServiceCapabilities();

        [OperationContract(Action = Ns.Media + "/GetProfiles", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetProfilesResponse GetProfiles(GetProfilesRequest request);

        [OperationContract(Action = Ns.Media + "/GetProfile", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Profile")]
        Profile GetProfile(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/CreateProfile", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Profile")]
        Profile CreateProfile(string Name, string Token);

        [OperationContract(Action = Ns.Media + "/DeleteProfile", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void DeleteProfile(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/GetVideoSources", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetVideoSourcesResponse GetVideoSources(GetVideoSourcesRequest request);

        [OperationContract(Action = Ns.Media + "/GetAudioSources", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetAudioSourcesResponse GetAudioSources(GetAudioSourcesRequest request);

        [OperationContract(Action = Ns.Media + "/GetAudioOutputs", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetAudioOutputsResponse GetAudioOutputs(GetAudioOutputsRequest request);

        [OperationContract(Action = Ns.Media + "/GetVideoSourceConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetVideoSourceConfigurationsResponse GetVideoSourceConfigurations(GetVideoSourceConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetVideoEncoderConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetVideoEncoderConfigurationsResponse GetVideoEncoderConfigurations(GetVideoEncoderConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetAudioSourceConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetAudioSourceConfigurationsResponse GetAudioSourceConfigurations(GetAudioSourceConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetAudioEncoderConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetAudioEncoderConfigurationsResponse GetAudioEncoderConfigurations(GetAudioEncoderConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetCompatibleVideoSourceConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleVideoSourceConfigurationsResponse GetCompatibleVideoSourceConfigurations(GetCompatibleVideoSourceConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetCompatibleVideoEncoderConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleVideoEncoderConfigurationsResponse GetCompatibleVideoEncoderConfigurations(GetCompatibleVideoEncoderConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetCompatibleAudioSourceConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleAudioSourceConfigurationsResponse GetCompatibleAudioSourceConfigurations(GetCompatibleAudioSourceConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetCompatibleAudioEncoderConfigurations", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleAudioEncoderConfigurationsResponse GetCompatibleAudioEncoderConfigurations(GetCompatibleAudioEncoderConfigurationsRequest request);

        [OperationContract(Action = Ns.Media + "/GetVideoSourceConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Configuration")]
        VideoSourceConfiguration GetVideoSourceConfiguration(string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/GetVideoEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Configuration")]
        VideoEncoderConfiguration GetVideoEncoderConfiguration(string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/SetVideoSourceConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetVideoSourceConfiguration(VideoSourceConfiguration Configuration, bool ForcePersistence);

        [OperationContract(Action = Ns.Media + "/SetVideoEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetVideoEncoderConfiguration(VideoEncoderConfiguration Configuration, bool ForcePersistence);

        [OperationContract(Action = Ns.Media + "/GetVideoSourceConfigurationOptions", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Options")]
        VideoSourceConfigurationOptions GetVideoSourceConfigurationOptions(string ConfigurationToken, string ProfileToken);

        [OperationContract(Action = Ns.Media + "/GetVideoEncoderConfigurationOptions", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Options")]
        VideoEncoderConfigurationOptions GetVideoEncoderConfigurationOptions(string ConfigurationToken, string ProfileToken);

        [OperationContract(Action = Ns.Media + "/GetGuaranteedNumberOfVideoEncoderInstances", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "TotalNumber")]
        int GetGuaranteedNumberOfVideoEncoderInstances(out int JPEG, out int H264, out int MPEG4, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/AddVideoSourceConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AddVideoSourceConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/AddVideoEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AddVideoEncoderConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/AddAudioSourceConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AddAudioSourceConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/AddAudioEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AddAudioEncoderConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/AddPTZConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void AddPTZConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = Ns.Media + "/RemoveVideoEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemoveVideoEncoderConfiguration(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/RemoveAudioSourceConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemoveAudioSourceConfiguration(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/RemoveAudioEncoderConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemoveAudioEncoderConfiguration(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/RemovePTZConfiguration", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void RemovePTZConfiguration(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/GetStreamUri", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "MediaUri")]
        MediaUri GetStreamUri(StreamSetup StreamSetup, string ProfileToken);

        [OperationContract(Action = Ns.Media + "/GetSnapshotUri", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "MediaUri")]
        MediaUri GetSnapshotUri(string ProfileToken);

        [OperationContract(Action = Ns.Media + "/SetSynchronizationPoint", ReplyAction = "*")] [XmlSerializerFormat(SupportFaults = true)]
        void SetSynchronizationPoint(string ProfileToken);
    }

    [MessageContract(WrapperName = "GetProfiles", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetProfilesRequest { }
    [MessageContract(WrapperName = "GetProfilesResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetProfilesResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Profiles")] public Profile[] Profiles; }

    [MessageContract(WrapperName = "GetVideoSourceConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoSourceConfigurationsRequest { }
    [MessageContract(WrapperName = "GetVideoSourceConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoSourceConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public VideoSourceConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetVideoEncoderConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoEncoderConfigurationsRequest { }
    [MessageContract(WrapperName = "GetVideoEncoderConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoEncoderConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public VideoEncoderConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetAudioSourceConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioSourceConfigurationsRequest { }
    [MessageContract(WrapperName = "GetAudioSourceConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioSourceConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public AudioSourceConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetAudioEncoderConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioEncoderConfigurationsRequest { }
    [MessageContract(WrapperName = "GetAudioEncoderConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioEncoderConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public AudioEncoderConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetCompatibleVideoSourceConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleVideoSourceConfigurationsRequest {
        [MessageBodyMember(Namespace = Ns.Media, Order = 0)] public string ProfileToken;
        public GetCompatibleVideoSourceConfigurationsRequest() { }
        public GetCompatibleVideoSourceConfigurationsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetCompatibleVideoSourceConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleVideoSourceConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public VideoSourceConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetCompatibleVideoEncoderConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleVideoEncoderConfigurationsRequest {
        [MessageBodyMember(Namespace = Ns.Media, Order = 0)] public string ProfileToken;
        public GetCompatibleVideoEncoderConfigurationsRequest() { }
        public GetCompatibleVideoEncoderConfigurationsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetCompatibleVideoEncoderConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleVideoEncoderConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public VideoEncoderConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetCompatibleAudioSourceConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleAudioSourceConfigurationsRequest {
        [MessageBodyMember(Namespace = Ns.Media, Order = 0)] public string ProfileToken;
        public GetCompatibleAudioSourceConfigurationsRequest() { }
        public GetCompatibleAudioSourceConfigurationsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetCompatibleAudioSourceConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleAudioSourceConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public AudioSourceConfiguration[] Configurations; }

    [MessageContract(WrapperName = "GetCompatibleAudioEncoderConfigurations", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleAudioEncoderConfigurationsRequest {
        [MessageBodyMember(Namespace = Ns.Media, Order = 0)] public string ProfileToken;
        public GetCompatibleAudioEncoderConfigurationsRequest() { }
        public GetCompatibleAudioEncoderConfigurationsRequest(string ProfileToken) { this.ProfileToken = ProfileToken; }
    }
    [MessageContract(WrapperName = "GetCompatibleAudioEncoderConfigurationsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetCompatibleAudioEncoderConfigurationsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("Configurations")] public AudioEncoderConfiguration[] Configurations; }
}

namespace Telvonex.Onvif.Api {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.Media)] public partial class ProfileCapabilities { [XmlAttribute] public int MaximumNumberOfProfiles; [XmlIgnore] public bool MaximumNumberOfProfilesSpecified; }
    [XmlType(Namespace = Ns.Media)] public partial class Capabilities4 { public ProfileCapabilities ProfileCapabilities; }

    // Shared by the media service and the DeviceIO service, which both list sources and outputs.
    [MessageContract(WrapperName = "GetVideoSources", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoSourcesRequest { }
    [MessageContract(WrapperName = "GetVideoSourcesResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetVideoSourcesResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("VideoSources")] public VideoSource[] VideoSources; }
    [MessageContract(WrapperName = "GetAudioSources", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioSourcesRequest { }
    [MessageContract(WrapperName = "GetAudioSourcesResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioSourcesResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("AudioSources")] public AudioSource[] AudioSources; }
    [MessageContract(WrapperName = "GetAudioOutputs", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioOutputsRequest { }
    [MessageContract(WrapperName = "GetAudioOutputsResponse", WrapperNamespace = Ns.Media, IsWrapped = true)]
    public partial class GetAudioOutputsResponse { [MessageBodyMember(Namespace = Ns.Media, Order = 0)] [XmlElement("AudioOutputs")] public AudioOutput[] AudioOutputs; }
}
