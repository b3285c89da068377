/*
 * Builds CreatePullPointSubscription requests and reads back the subscription endpoint.
 * FormatTopicExpression turns an EventSubscriptionFilter into a one-element FilterType: namespace
 * declarations are joined with spaces, topic filters with a bar, both are placed into the TopicXml
 * template, and the text is parsed into an XmlElement. ToEndpointReference converts the returned
 * subscription reference into an absolute Uri plus its reference parameters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Telvonex.Core.Contracts;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.EventServices;

namespace Telvonex.Onvif.Events.Private
{
    internal static class PullPointSubscriptionHelper
    {
        private const string DocumentHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

        /// <summary>
        /// {0} sits in the element's attribute list, so it must hold whole namespace declarations
        /// that let prefixes used in {1} resolve; an undeclared prefix or an unescaped character in
        /// the topics makes LoadXml throw XmlException.
        /// </summary>
        private const string TopicXml = "<wsnt:TopicExpression " +
                                        "xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\" " +
                                        "{0} " +
                                        "Dialect=\"http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet\"" +
                                        ">" +
                                        "{1}" +
                                        "</wsnt:TopicExpression>";


        public static CreatePullPointSubscriptionRequest CreatePullPointSubscriptionRequest(
            EventSubscriptionFilter filter,
            string initialTerminationTime,
            CreatePullPointSubscriptionSubscriptionPolicy policy = null,
            XmlElement[] any = null)
        {
            return new CreatePullPointSubscriptionRequest(
                FormatTopicExpression(filter),
                initialTerminationTime,
                policy,
                any);
        }

        public static EndpointReference ToEndpointReference(EndpointReferenceType subscriptionReference)
        {
            Parameter.RequiresNotNull(subscriptionReference);
            var address = subscriptionReference.Address?.Value;
            var referenceParameters = subscriptionReference.ReferenceParameters?.Any;

            // A missing address is an error, while missing reference parameters only leave the
            // parameter list null.
            if (address == null)
            {
                throw new OnvifResponseException(
                    "Error when creating EndpointReference, subscription reference address was null");
            }
            var uri = new System.Uri(address);
            
            var endpointReferenceParameters = referenceParameters?.Select(
                param => new EndpointReferenceParameter(param.LocalName, param.InnerText, param.NamespaceURI))
            .ToList();
            
            return new EndpointReference(uri, endpointReferenceParameters);
        }

        public static string ToTopicFilter(IEnumerable<string> topicFilters)
        {
            // Example: the filters tns1:A and tns1:B give tns1:A|tns1:B, the ConcreteSet dialect's
            // union of topics; an empty sequence gives an empty string.
            return string.Join("|", topicFilters);
        }

        private static FilterType FormatTopicExpression(EventSubscriptionFilter filter)
        {
            var topicXml = ToXml(TopicXml, ConcatNamespaces(filter.Namespaces), ToTopicFilter(filter.TopicFilters));

            var xmlElements = new List<XmlElement> { topicXml };
            return new FilterType { Any = xmlElements.ToArray() };
        }
        
        private static XmlElement ToXml(string xml, string namespaces, string data)
        {
            var xmlDocument = DocumentHeader + string.Format(CultureInfo.InvariantCulture, xml, namespaces, data);

            var document = new XmlDocument();
            document.LoadXml(xmlDocument);
            return document.DocumentElement;
        }

        private static string ConcatNamespaces(IEnumerable<string> namespacePrefixes)
        {
            // Repeated declarations are dropped with an ordinal string comparison before joining,
            // because a repeated attribute would make the parsed XML invalid.
            return string.Join(" ", namespacePrefixes.Distinct((s1, s2) => string.Equals(s1, s2)));
        }
    }
}
