// WS-BaseNotification (http://docs.oasis-open.org/wsn/b-2): the message contracts and element types
// the notification interfaces and their clients use, written from those calls in the layout svcutil
// gives them.
namespace Telvonex.Onvif.Api.WSBaseNotificationServices {
    using System.ServiceModel;

    [MessageContract(IsWrapped = false)]
    public partial class GetMessagesRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.GetMessages GetMessages;
        public GetMessagesRequest() { }
        public GetMessagesRequest(Telvonex.Onvif.Api.GetMessages GetMessages) { this.GetMessages = GetMessages; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class GetMessagesResponse {
        [MessageBodyMember(Name = "GetMessagesResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.GetMessagesResponse GetMessagesResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class DestroyPullPointRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.DestroyPullPoint DestroyPullPoint;
        public DestroyPullPointRequest() { }
        public DestroyPullPointRequest(Telvonex.Onvif.Api.DestroyPullPoint DestroyPullPoint) { this.DestroyPullPoint = DestroyPullPoint; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class DestroyPullPointResponse {
        [MessageBodyMember(Name = "DestroyPullPointResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.DestroyPullPointResponse DestroyPullPointResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class CreatePullPointRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.CreatePullPoint CreatePullPoint;
        public CreatePullPointRequest() { }
        public CreatePullPointRequest(Telvonex.Onvif.Api.CreatePullPoint CreatePullPoint) { this.CreatePullPoint = CreatePullPoint; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class CreatePullPointResponse {
        [MessageBodyMember(Name = "CreatePullPointResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.CreatePullPointResponse CreatePullPointResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class RenewRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.Renew Renew;
        public RenewRequest() { }
        public RenewRequest(Telvonex.Onvif.Api.Renew Renew) { this.Renew = Renew; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class RenewResponse {
        [MessageBodyMember(Name = "RenewResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.RenewResponse RenewResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class UnsubscribeRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.Unsubscribe Unsubscribe;
        public UnsubscribeRequest() { }
        public UnsubscribeRequest(Telvonex.Onvif.Api.Unsubscribe Unsubscribe) { this.Unsubscribe = Unsubscribe; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class UnsubscribeResponse {
        [MessageBodyMember(Name = "UnsubscribeResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.UnsubscribeResponse UnsubscribeResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class PauseSubscriptionRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.PauseSubscription PauseSubscription;
        public PauseSubscriptionRequest() { }
        public PauseSubscriptionRequest(Telvonex.Onvif.Api.PauseSubscription PauseSubscription) { this.PauseSubscription = PauseSubscription; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class PauseSubscriptionResponse {
        [MessageBodyMember(Name = "PauseSubscriptionResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.PauseSubscriptionResponse PauseSubscriptionResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class ResumeSubscriptionRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.ResumeSubscription ResumeSubscription;
        public ResumeSubscriptionRequest() { }
        public ResumeSubscriptionRequest(Telvonex.Onvif.Api.ResumeSubscription ResumeSubscription) { this.ResumeSubscription = ResumeSubscription; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class ResumeSubscriptionResponse {
        [MessageBodyMember(Name = "ResumeSubscriptionResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.ResumeSubscriptionResponse ResumeSubscriptionResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class SubscribeRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.Subscribe Subscribe;
        public SubscribeRequest() { }
        public SubscribeRequest(Telvonex.Onvif.Api.Subscribe Subscribe) { this.Subscribe = Subscribe; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class SubscribeResponse {
        [MessageBodyMember(Name = "SubscribeResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.SubscribeResponse SubscribeResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class GetCurrentMessageRequest {
        [MessageBodyMember(Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.GetCurrentMessage GetCurrentMessage;
        public GetCurrentMessageRequest() { }
        public GetCurrentMessageRequest(Telvonex.Onvif.Api.GetCurrentMessage GetCurrentMessage) { this.GetCurrentMessage = GetCurrentMessage; }
    }
    [MessageContract(IsWrapped = false)]
    public partial class GetCurrentMessageResponse {
        [MessageBodyMember(Name = "GetCurrentMessageResponse", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.GetCurrentMessageResponse GetCurrentMessageResponse1;
    }
    [MessageContract(IsWrapped = false)]
    public partial class Notify {
        [MessageBodyMember(Name = "Notify", Namespace = Ns.Wsnt, Order = 0)] public Telvonex.Onvif.Api.Notify Notify1;
    }
}

namespace Telvonex.Onvif.Api {
    using System.Xml;
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.Schema)] public partial class ExtensibleDocumented { public string Documentation; }
    [XmlType(Namespace = Ns.Schema)] public partial class MessageDescription : ExtensibleDocumented { [XmlAttribute] public bool IsProperty; }
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/t-1")] public partial class TopicSetType { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class GetMessages { public int MaximumNumber; [XmlIgnore] public bool MaximumNumberSpecified; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class GetMessagesResponse { [XmlElement("NotificationMessage")] public EventServices.NotificationMessageHolderType[] NotificationMessage; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class DestroyPullPoint { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class DestroyPullPointResponse { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class CreatePullPoint { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class CreatePullPointResponse { public EventServices.EndpointReferenceType PullPoint; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class Renew { public string TerminationTime; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class RenewResponse { public System.DateTime TerminationTime; public System.DateTime CurrentTime; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class Unsubscribe { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class UnsubscribeResponse { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class PauseSubscription { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class PauseSubscriptionResponse { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class ResumeSubscription { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class ResumeSubscriptionResponse { }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class Subscribe { public EventServices.EndpointReferenceType ConsumerReference; public EventServices.FilterType Filter; public string InitialTerminationTime; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class SubscribeResponse { public EventServices.EndpointReferenceType SubscriptionReference; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class GetCurrentMessage { public EventServices.TopicExpressionType Topic; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class GetCurrentMessageResponse { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(AnonymousType = true, Namespace = Ns.Wsnt)] [XmlRoot(Namespace = Ns.Wsnt, IsNullable = false)] public partial class Notify { [XmlElement("NotificationMessage")] public EventServices.NotificationMessageHolderType[] NotificationMessage; }
    [XmlType(Namespace = Ns.Wsnt)] public partial class ResourceUnknownFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidFilterFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidMessageContentExpressionFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidProducerPropertiesExpressionFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class InvalidTopicExpressionFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class NotifyMessageNotSupportedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class SubscribeCreationFailedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class TopicExpressionDialectUnknownFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class TopicNotSupportedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnrecognizedPolicyRequestFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnsupportedPolicyRequestFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnacceptableInitialTerminationTimeFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnacceptableTerminationTimeFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnableToDestroySubscriptionFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class PauseFailedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class ResumeFailedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnableToCreatePullPointFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnableToDestroyPullPointFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class UnableToGetMessagesFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class MultipleTopicsSpecifiedFaultType : EventServices.BaseFaultType { }
    [XmlType(Namespace = Ns.Wsnt)] public partial class NoCurrentMessageOnTopicFaultType : EventServices.BaseFaultType { }
}
