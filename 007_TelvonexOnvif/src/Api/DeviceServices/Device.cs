// ONVIF device management service (http://www.onvif.org/ver10/device/wsdl), the operations this
// assembly calls, written from those calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api.DeviceServices {
    using System.ServiceModel;
    using System.Xml.Serialization;

    [ServiceContract(Namespace = Ns.Device, ConfigurationName = "Telvonex.Onvif.Api.DeviceServices.Device")]
    public interface Device {
        [OperationContract(Action = Ns.Device + "/GetDeviceInformation", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Manufacturer")]
        string GetDeviceInformation(out string Model, out string FirmwareVersion, out string SerialNumber, out string HardwareId);

        [OperationContract(Action = Ns.Device + "/GetCapabilities", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetCapabilitiesResponse GetCapabilities(GetCapabilitiesRequest request);

        [OperationContract(Action = Ns.Device + "/GetServices", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetServicesResponse GetServices(GetServicesRequest request);

        [OperationContract(Action = Ns.Device + "/GetServiceCapabilities", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Capabilities")]
        DeviceServiceCapabilities GetServiceCapabilities();

        [OperationContract(Action = Ns.Device + "/GetScopes", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetScopesResponse GetScopes(GetScopesRequest request);

        [OperationContract(Action = Ns.Device + "/GetRelayOutputs", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetRelayOutputsResponse GetRelayOutputs(GetRelayOutputsRequest request);

        [OperationContract(Action = Ns.Device + "/SetRelayOutputSettings", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetRelayOutputSettings(string RelayOutputToken, RelayOutputSettings Properties);

        [OperationContract(Action = Ns.Device + "/SetRelayOutputState", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetRelayOutputState(string RelayOutputToken, RelayLogicalState LogicalState);

        [OperationContract(Action = Ns.Device + "/GetNetworkDefaultGateway", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "NetworkGateway")]
        NetworkGateway GetNetworkDefaultGateway();

        [OperationContract(Action = Ns.Device + "/SetNetworkDefaultGateway", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetNetworkDefaultGatewayResponse SetNetworkDefaultGateway(SetNetworkDefaultGatewayRequest request);

        [OperationContract(Action = Ns.Device + "/GetNetworkInterfaces", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNetworkInterfacesResponse GetNetworkInterfaces(GetNetworkInterfacesRequest request);

        [OperationContract(Action = Ns.Device + "/SetNetworkInterfaces", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "RebootNeeded")]
        bool SetNetworkInterfaces(string InterfaceToken, NetworkInterfaceSetConfiguration NetworkInterface);

        [OperationContract(Action = Ns.Device + "/GetNetworkProtocols", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNetworkProtocolsResponse GetNetworkProtocols(GetNetworkProtocolsRequest request);

        [OperationContract(Action = Ns.Device + "/GetUsers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetUsersResponse GetUsers(GetUsersRequest request);

        [OperationContract(Action = Ns.Device + "/SetUser", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetUserResponse SetUser(SetUserRequest request);

        [OperationContract(Action = Ns.Device + "/CreateUsers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CreateUsersResponse CreateUsers(CreateUsersRequest request);

        [OperationContract(Action = Ns.Device + "/DeleteUsers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteUsersResponse DeleteUsers(DeleteUsersRequest request);

        [OperationContract(Action = Ns.Device + "/GetSystemSupportInformation", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "SupportInformation")]
        SupportInformation GetSystemSupportInformation();

        [OperationContract(Action = Ns.Device + "/GetSystemLog", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "SystemLog")]
        SystemLog GetSystemLog(SystemLogType LogType);

        [OperationContract(Action = Ns.Device + "/GetNTP", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "NTPInformation")]
        NTPInformation GetNTP();

        [OperationContract(Action = Ns.Device + "/SetNTP", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetNTPResponse SetNTP(SetNTPRequest request);

        [OperationContract(Action = Ns.Device + "/GetSystemDateAndTime", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "SystemDateAndTime")]
        SystemDateTime GetSystemDateAndTime();

        [OperationContract(Action = Ns.Device + "/SetSystemDateAndTime", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetSystemDateAndTime(SetDateTimeType DateTimeType, bool DaylightSavings, TimeZone TimeZone, DateTime UTCDateTime);

        [OperationContract(Action = Ns.Device + "/SystemReboot", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Message")]
        string SystemReboot();
    }

    [XmlType(Namespace = Ns.Device)] public partial class SecurityCapabilities { [XmlAttribute] public bool HttpDigest; [XmlIgnore] public bool HttpDigestSpecified; }
    [XmlType(Namespace = Ns.Device)] public partial class DeviceServiceCapabilities { public SecurityCapabilities Security; }
    [XmlType(Namespace = Ns.Schema)] public enum ScopeDefinition { Fixed, Configurable }
    [XmlType(Namespace = Ns.Schema)] public partial class Scope { public ScopeDefinition ScopeDef; [XmlElement(DataType = "anyURI")] public string ScopeItem; }

    [MessageContract(WrapperName = "GetCapabilities", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetCapabilitiesRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("Category")] public CapabilityCategory[] Category;
        public GetCapabilitiesRequest() { }
        public GetCapabilitiesRequest(CapabilityCategory[] Category) { this.Category = Category; }
    }
    [MessageContract(WrapperName = "GetCapabilitiesResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetCapabilitiesResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] public Capabilities Capabilities; }

    [MessageContract(WrapperName = "GetServices", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetServicesRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] public bool IncludeCapability;
        public GetServicesRequest() { }
        public GetServicesRequest(bool IncludeCapability) { this.IncludeCapability = IncludeCapability; }
    }
    [MessageContract(WrapperName = "GetServicesResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetServicesResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("Service")] public Service[] Service; }

    [MessageContract(WrapperName = "GetScopes", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetScopesRequest { }
    [MessageContract(WrapperName = "GetScopesResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetScopesResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("Scopes")] public Scope[] Scopes; }

    [MessageContract(WrapperName = "SetNetworkDefaultGateway", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetNetworkDefaultGatewayRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("IPv4Address")] public string[] IPv4Address;
        [MessageBodyMember(Namespace = Ns.Device, Order = 1)] [XmlElement("IPv6Address")] public string[] IPv6Address;
        public SetNetworkDefaultGatewayRequest() { }
        public SetNetworkDefaultGatewayRequest(string[] IPv4Address, string[] IPv6Address) { this.IPv4Address = IPv4Address; this.IPv6Address = IPv6Address; }
    }
    [MessageContract(WrapperName = "SetNetworkDefaultGatewayResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetNetworkDefaultGatewayResponse { }

    [MessageContract(WrapperName = "GetNetworkInterfaces", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetNetworkInterfacesRequest { }
    [MessageContract(WrapperName = "GetNetworkInterfacesResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetNetworkInterfacesResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("NetworkInterfaces")] public NetworkInterface[] NetworkInterfaces; }

    [MessageContract(WrapperName = "GetNetworkProtocols", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetNetworkProtocolsRequest { }
    [MessageContract(WrapperName = "GetNetworkProtocolsResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetNetworkProtocolsResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("NetworkProtocols")] public NetworkProtocol[] NetworkProtocols; }

    [MessageContract(WrapperName = "GetUsers", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetUsersRequest { }
    [MessageContract(WrapperName = "GetUsersResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetUsersResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("User")] public User[] User; }

    [MessageContract(WrapperName = "SetUser", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetUserRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("User")] public User[] User;
        public SetUserRequest() { }
        public SetUserRequest(User[] User) { this.User = User; }
    }
    [MessageContract(WrapperName = "SetUserResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetUserResponse { }

    [MessageContract(WrapperName = "CreateUsers", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class CreateUsersRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("User")] public User[] User;
        public CreateUsersRequest() { }
        public CreateUsersRequest(User[] User) { this.User = User; }
    }
    [MessageContract(WrapperName = "CreateUsersResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class CreateUsersResponse { }

    [MessageContract(WrapperName = "DeleteUsers", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class DeleteUsersRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("Username")] public string[] Username;
        public DeleteUsersRequest() { }
        public DeleteUsersRequest(string[] Username) { this.Username = Username; }
    }
    [MessageContract(WrapperName = "DeleteUsersResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class DeleteUsersResponse { }

    [MessageContract(WrapperName = "SetNTP", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetNTPRequest {
        [MessageBodyMember(Namespace = Ns.Device, Order = 0)] public bool FromDHCP;
        [MessageBodyMember(Namespace = Ns.Device, Order = 1)] [XmlElement("NTPManual")] public NetworkHost[] NTPManual;
        public SetNTPRequest() { }
        public SetNTPRequest(bool FromDHCP, NetworkHost[] NTPManual) { this.FromDHCP = FromDHCP; this.NTPManual = NTPManual; }
    }
    [MessageContract(WrapperName = "SetNTPResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class SetNTPResponse { }
}

namespace Telvonex.Onvif.Api {
    using System.ServiceModel;
    using System.Xml.Serialization;

    // Shared by the device service and the DeviceIO service, which both list relay outputs.
    [MessageContract(WrapperName = "GetRelayOutputs", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetRelayOutputsRequest { }
    [MessageContract(WrapperName = "GetRelayOutputsResponse", WrapperNamespace = Ns.Device, IsWrapped = true)]
    public partial class GetRelayOutputsResponse { [MessageBodyMember(Namespace = Ns.Device, Order = 0)] [XmlElement("RelayOutputs")] public RelayOutput[] RelayOutputs; }
}
