// ONVIF event service (http://www.onvif.org/ver10/events/wsdl): the types EventPortType,
// PullPointSubscription and their callers use, written from those calls in the layout svcutil
// gives them.
namespace Telvonex.Onvif.Api.EventServices {
    using System.ServiceModel;
    using System.Xml;
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.Schema)] public partial class DeviceEntity { [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class ConfigurationEntity { public string Name; public int UseCount; [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class ExtensibleDocumented { public string Documentation; }
    [XmlType(Namespace = Ns.Schema)] public partial class MessageDescription : ExtensibleDocumented { [XmlAttribute] public bool IsProperty; }
    [XmlType(Namespace = Ns.Events)] public partial class Capabilities3 { [XmlAttribute] public bool WSSubscriptionPolicySupport; [XmlAttribute] public bool WSPullPointSupport; }

    [XmlType(Namespace = "http://www.w3.org/2005/08/addressing")] public partial class AttributedURIType { [XmlText(DataType = "anyURI")] public string Value; }
    [XmlType(Namespace = "http://www.w3.org/2005/08/addressing")] public partial class ReferenceParametersType { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(Namespace = "http://www.w3.org/2005/08/addressing")] public partial class EndpointReferenceType { public AttributedURIType Address; public ReferenceParametersType ReferenceParameters; }
    [XmlType(Namespace = Ns.Wsnt)] public partial class FilterType { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(AnonymousType = true, Namespace = Ns.Events)] public partial class CreatePullPointSubscriptionSubscriptionPolicy { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(Namespace = Ns.Wsnt)] public partial class TopicExpressionType { [XmlText] [XmlAnyElement] public XmlNode[] Any; [XmlAttribute(DataType = "anyURI")] public string Dialect; }
    [XmlType(Namespace = Ns.Wsnt)] public partial class NotificationMessageHolderType {
        [XmlElement(Namespace = Ns.Wsnt)] public EndpointReferenceType SubscriptionReference; public TopicExpressionType Topic;
        public EndpointReferenceType ProducerReference; [XmlAnyElement] public XmlElement Message; }

    // Faults declared by EventPortType and PullPointSubscription; Detail nodes are kept as XML.
    [XmlType(Namespace = "http://docs.oasis-open.org/wsrf/bf-2")] public partial class BaseFaultType { public System.DateTime Timestamp; [XmlAnyElement] public XmlNode[] Nodes; }
    [XmlType(Namespace = "http://docs.oasis-open.org/wsrf/r-2")] public partial class ResourceUnknownFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidFilterFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidMessageContentExpressionFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidProducerPropertiesExpressionFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidTopicExpressionFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class NotifyMessageNotSupportedFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class SubscribeCreationFailedFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class TopicExpressionDialectUnknownFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class TopicNotSupportedFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnrecognizedPolicyRequestFaultType : BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnsupportedPolicyRequestFaultType : BaseFaultType { }
    [XmlType(AnonymousType = true, Namespace = Ns.Events)] public partial class PullMessagesFaultResponse { [XmlAnyElement] public XmlNode[] Nodes; }

    [MessageContract(WrapperName = "GetEventProperties", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class GetEventPropertiesRequest { }
    [MessageContract(WrapperName = "GetEventPropertiesResponse", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class GetEventPropertiesResponse {
        [MessageBodyMember(Namespace = Ns.Events, Order = 0)] [XmlElement("TopicNamespaceLocation", DataType = "anyURI")] public string[] TopicNamespaceLocation;
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 1)] public bool FixedTopicSet;
        [MessageBodyMember(Namespace = "http://docs.oasis-open.org/wsn/t-1", Order = 2)] public TopicSetType TopicSet;
    }

    [MessageContract(WrapperName = "PullMessages", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class PullMessagesRequest {
        [MessageBodyMember(Namespace = Ns.Events, Order = 0)] [XmlElement(DataType = "duration")] public string Timeout;
        [MessageBodyMember(Namespace = Ns.Events, Order = 1)] public int MessageLimit;
        [MessageBodyMember(Namespace = "", Order = 2)] [XmlAnyElement] public XmlElement[] Any;
        public PullMessagesRequest() { }
        public PullMessagesRequest(string Timeout, int MessageLimit, XmlElement[] Any) { this.Timeout = Timeout; this.MessageLimit = MessageLimit; this.Any = Any; }
    }
    [MessageContract(WrapperName = "PullMessagesResponse", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class PullMessagesResponse {
        [MessageBodyMember(Namespace = Ns.Events, Order = 0)] public System.DateTime CurrentTime;
        [MessageBodyMember(Namespace = Ns.Events, Order = 1)] public System.DateTime TerminationTime;
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 2)] [XmlElement("NotificationMessage", Namespace = Ns.Wsnt)] public NotificationMessageHolderType[] NotificationMessage;
    }

    [MessageContract(WrapperName = "Seek", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class SeekRequest {
        [MessageBodyMember(Namespace = Ns.Events, Order = 0)] public System.DateTime UtcTime;
        [MessageBodyMember(Namespace = Ns.Events, Order = 1)] public bool Reverse;
    }
    [MessageContract(WrapperName = "SeekResponse", WrapperNamespace = Ns.Events, IsWrapped = true)]
    public partial class SeekResponse { }
}
