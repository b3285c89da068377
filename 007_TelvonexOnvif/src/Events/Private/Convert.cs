/*
 * Turns event service replies into Telvonex event types and builds PullMessages requests.
 * Subscription, pull and event-property replies each go through their own entry point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Telvonex.Onvif.Api.EventServices;

namespace Telvonex.Onvif.Events.Private
{
  internal static class Convert
  {
    public static EndpointReference ToEndpointReference(CreatePullPointSubscriptionResponse response)
    {
      // The Uri constructor throws if the subscription address is not an absolute URI, so a
      // malformed reply fails here.
      var address = new Uri(response.SubscriptionReference.Address.Value);
      var referenceParameters = response.SubscriptionReference.ReferenceParameters == null
        ? null
        : ToEndpointReferenceParameters(response.SubscriptionReference.ReferenceParameters.Any);
      return new EndpointReference(address, referenceParameters);
    }

    public static PullMessagesRequest ToPullMessagesRequest(string timeout, int messageLimit)
    {
      // An empty element array is passed, so the request carries only the timeout and the message
      // limit.
      return new PullMessagesRequest(timeout, messageLimit, new XmlElement[0]);
    }

    public static IEnumerable<OnvifEvent> ToOnvifEvents(PullMessagesResponse response)
    {
      // This conversion is deferred, so topics are read only when the result is enumerated. Each
      // topic takes the Value of the first element in Topic.Any, so a message whose Any is empty
      // throws at that point.
      return response.NotificationMessage.Select(msg => new OnvifEvent(msg.Topic.Any.First().Value));
    }

    public static EventProperties ToEventProperties(GetEventPropertiesResponse response)
    {
      return new EventProperties(response.TopicSet);
    }

    private static IReadOnlyList<EndpointReferenceParameter> ToEndpointReferenceParameters(IEnumerable<XmlElement> source)
    {
      // Each element yields its local name, inner text and namespace URI.
      return source.Select(param => new EndpointReferenceParameter(param.LocalName, param.InnerText, param.NamespaceURI)).ToList();
    }
  }
}
