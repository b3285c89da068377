/*
 * Turns ONVIF event XML into typed event descriptions. ToEventProperties walks each topic tree
 * recursively through ConvertTopic, which builds a slash-joined path of prefixed element names and
 * a list of namespace declarations inherited from ancestors. Only nodes marked as WS topics that
 * carry a message description become an EventProperty, with source, key and data items read from
 * that description. The remaining helpers split the path into a root and a prefix-free name.
 * ExtractUtcTime and ExtractAttributeData read single notification messages and share no state
 * with the topic walk.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using Telvonex.Onvif.Events.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using static Telvonex.Onvif.Events.Private.EventConstants;

namespace Telvonex.Onvif.Events.Private
{
    static class EventDataFactory
    {
        private static readonly string[] SlashSeparator = { "/" };
        private static readonly string[] ColonSeparator = { ":" };
        public const string NamespaceFormat = "xmlns:{0}=\"{1}\"";

        /// <summary>
        /// Reads the UtcTime attribute of the navigator's current node with invariant culture; a
        /// null navigator or a node without attributes gives DateTime.MinValue. A node that has
        /// attributes but no UtcTime attribute yields an empty string from GetAttribute, which
        /// DateTime.Parse rejects with a FormatException.
        /// </summary>
        internal static DateTime ExtractUtcTime(IXPathNavigable message)
        {
            XPathNavigator navigator = message.CreateNavigator();
            if (navigator != null && navigator.HasAttributes)
            {
                return DateTime.Parse(navigator.GetAttribute(UtcTimeName, string.Empty), CultureInfo.InvariantCulture);
            }
            return DateTime.MinValue;
        }

        private const bool DefaultStatefulValue = false;

        /// <summary>
        /// Finds the first child element named nodeName in the ONVIF schema namespace and maps each
        /// child's Name attribute to its Value attribute, where a missing attribute reads as an
        /// empty string. When a name repeats, the first value wins, and a missing node gives an
        /// empty dictionary.
        /// </summary>
        internal static Dictionary<string, string> ExtractAttributeData(XmlNode xmlStructure, string nodeName)
        {
            Parameter.RequiresNotNull(xmlStructure);
            Parameter.RequiresNotNull(nodeName);
            Dictionary<string, string> attributeDictionary = new Dictionary<string, string>();
            XmlElement dataElement = xmlStructure[nodeName, OnvifSchemaUrl];
            if (dataElement == null)
            {
                return attributeDictionary;
            }

            foreach (XPathNavigator element in dataElement.CreateNavigator().SelectChildren(XPathNodeType.Element))
            {
                if (!attributeDictionary.ContainsKey(element.GetAttribute(NameName, string.Empty)))
                {
                    attributeDictionary.Add(element.GetAttribute(NameName, string.Empty), element.GetAttribute(ValueName, string.Empty));
                }
            }
            return attributeDictionary;
        }

        internal static IReadOnlyList<EventProperty> ToEventProperties(IReadOnlyList<XmlElement> topics)
        {
            Parameter.RequiresNotNull(topics);

            List<EventProperty> eventProperties = new List<EventProperty>();
            foreach (XmlElement topic in topics)
            {
                // Each top-level topic starts with an empty path and no inherited namespace
                // declarations.
                eventProperties.AddRange(ConvertTopic(topic, string.Empty, new List<string>()));
            }
            return eventProperties;
        }

        private static IList<EventProperty> ConvertTopic(XmlNode topic, string topicStructure, IList<string> parentNamespaces)
        {
            Parameter.RequiresNotNull(topic);
            Parameter.RequiresNotNull(topicStructure);
            Parameter.RequiresNotNull(parentNamespaces);

            topicStructure = GenerateTopicString(topic, topicStructure);

            // Reset on new element
            List<EventProperty> eventProperties = new List<EventProperty>();
            // Copied so that a declaration added here reaches this node's descendants but not its
            // siblings, which each start from the parent's list.
            List<string> buildUpNamespaces = new List<string>(parentNamespaces);

            if (TryGetNamespace(topic, out string topicNamespace))
            {
                buildUpNamespaces.Add(topicNamespace);
            }

            XmlElement messageNode = topic[MessageDescriptionName, OnvifSchemaUrl];

            // The indexer returns null when there is no MessageDescription child, so nodes without
            // one, including text children, add no property here.
            if (messageNode != null && IsWsTopic(topic))
            {
                bool isState = DefaultStatefulValue;
                // IsProperty decides statefulness; an absent or unparseable value keeps the
                // default of false.
                string check = messageNode.Attributes[IsPropertyName]?.Value;
                if (check != null && bool.TryParse(check, out bool isStateResult))
                {
                    isState = isStateResult;
                }

                EventTopic eventTopic = new EventTopic(isState, topicStructure, buildUpNamespaces);

                // For a path such as tns1:RuleEngine/tt:CellMotionDetector/Motion, the name
                // becomes CellMotionDetector/Motion and the root RuleEngine. A single-segment path
                // such as tns1:Device gives Device for both.
                string topicName = RemoveNamespaces(ExtractChildTopics(topicStructure));
                string topicRoot = ExtractRootTopic(topicStructure);


                XmlNodeList sourcesNode = messageNode.GetElementsByTagName(SourceName, OnvifSchemaUrl);
                XmlNodeList keysNode = messageNode.GetElementsByTagName(KeyName, OnvifSchemaUrl);
                XmlNodeList dataNode = messageNode.GetElementsByTagName(DataName, OnvifSchemaUrl);

                // Sources and keys are always built as not stateful; only data items receive the
                // topic's stateful flag.
                IList<MessageDescriptionItem> sources = ToMessageDescriptionItems(sourcesNode, false);
                IList<MessageDescriptionItem> keys = ToMessageDescriptionItems(keysNode, false);

                IList<MessageDescriptionItem> data = ToMessageDescriptionDataItems(dataNode, isState);

                eventProperties.Add(new EventProperty(eventTopic, topicName, topicRoot, sources, keys, data));
            }
            // Recursion continues below matched topics too, so a nested topic with its own
            // description yields a separate property.
            foreach (XmlNode childTopic in topic.ChildNodes)
            {
                eventProperties.AddRange(ConvertTopic(childTopic, topicStructure, buildUpNamespaces));
            }
            return eventProperties;

        }

        private static bool IsWsTopic(XmlNode topic)
        {
            // if the topic is NOT a ws-topic, don't add it; instead, create it from new child topics returned from topic.ChildNodes
            string stringIsWsTopic = topic.Attributes?[TopicName, OasisTopicSchemaUrl]?.Value;
            if (stringIsWsTopic == null)
            {
                return false;
            }

            if (!bool.TryParse(stringIsWsTopic, out bool isWsTopic))
            {
                return false;
            }

            return isWsTopic;
        }

        /// <summary>
        /// Reads the Name and Type attributes of every child of each matched element, skipping
        /// children that lack either; each item gets true as its fourth constructor argument.
        /// </summary>
        private static IList<MessageDescriptionItem> ToMessageDescriptionItems(XmlNodeList xmlSimpleItems, bool isState)
        {
            Parameter.RequiresNotNull(xmlSimpleItems);
            List<MessageDescriptionItem> items = new List<MessageDescriptionItem>();
            foreach (XmlElement xmlElement in xmlSimpleItems)
            {
                foreach (XmlNode xmlNode in xmlElement.ChildNodes)
                {
                    string name = xmlNode.Attributes?["Name"]?.Value;
                    string type = xmlNode.Attributes?["Type"]?.Value;
                    if (name != null && type != null)
                    {
                        EventType eventType = ToEventType(type);
                        items.Add(new MessageDescriptionItem(name, eventType, isState, true));
                    }
                }
            }
            return items;
        }


        /// <summary>
        /// With two or more data items the list is returned as built; with zero or one item, each
        /// is recreated with false as the fourth argument, keeping its name, type and stateful
        /// flag.
        /// </summary>
        private static IList<MessageDescriptionItem> ToMessageDescriptionDataItems(XmlNodeList xmlSimpleItems, bool isState)
        {
            var data = ToMessageDescriptionItems(xmlSimpleItems, isState);
            if (data.Count > 1)
            {
                return data;
            }
            return data.Select(s => new MessageDescriptionItem(s.Name, s.EventType, s.IsState, false)).ToList();

        }

        /// <summary>
        /// Matches ordinal substrings, boolean before integer: xs:boolean gives Boolean, xs:int or
        /// xs:integer gives Integer, and any other type, including one without a prefix, gives
        /// String.
        /// </summary>
        private static EventType ToEventType(string typeName)
        {
            if (typeName.Contains(":bool", StringComparison.Ordinal))
                return EventType.Boolean;

            if (typeName.Contains(":int", StringComparison.Ordinal))
                return EventType.Integer;

            return EventType.String;
        }

        private static string GenerateTopicString(XmlNode topic, string topicStructure)
        {
            // A prefixed element is written as prefix:LocalName, an unprefixed one as LocalName
            // alone; an empty path starts anew without a leading slash.
            string currentTopic = !string.IsNullOrWhiteSpace(topic.Prefix) ? $"{topic.Prefix}:{topic.LocalName}" : $"{topic.LocalName}";

            if (string.IsNullOrWhiteSpace(topicStructure))
            {
                return $"{currentTopic}";
            }
            return $"{topicStructure}/{currentTopic}";
        }

        private static string ExtractChildTopics(string topicStructure)
        {
            if (string.IsNullOrWhiteSpace(topicStructure))
            {
                return string.Empty;
            }
            // Drops everything up to and including the first slash; with no slash, IndexOf returns
            // -1, the index becomes 0 and the whole path is kept.
            int localIndexOfnLastSlash = topicStructure.IndexOf('/', StringComparison.Ordinal) + 1;
            return topicStructure.Substring(localIndexOfnLastSlash);
        }

        private static string ExtractRootTopic(string topicStructure)
        {
            if (string.IsNullOrWhiteSpace(topicStructure))
            {
                return string.Empty;
            }
            return RemoveNamespace(topicStructure.Split(SlashSeparator, StringSplitOptions.RemoveEmptyEntries).First());
        }

        private static string RemoveNamespaces(string topicStructure)
        {
            string topicName = string.Empty;
            if (string.IsNullOrWhiteSpace(topicStructure))
            {
                return topicName;
            }

            string[] topics = topicStructure.Split(SlashSeparator, StringSplitOptions.RemoveEmptyEntries);
            // Aggregate builds a string with a leading slash, such as /CellMotionDetector/Motion,
            // which the Trim then removes.
            topicName = topics.Aggregate(topicName, (current, topic) => string.Join("/", current, RemoveNamespace(topic)));
            return topicName.Trim('/');
        }

        private static string RemoveNamespace(string topic)
        {
            // Keeps the text after the last colon, so tt:Motion becomes Motion and an unprefixed
            // segment stays as it is.
            return !string.IsNullOrWhiteSpace(topic) ? topic.Split(ColonSeparator, StringSplitOptions.RemoveEmptyEntries).Last() : string.Empty;
        }

        /// <summary>
        /// Succeeds only when the node has both a prefix and a namespace URI, producing a
        /// declaration such as xmlns:tt="uri" in the same shape as NamespaceFormat.
        /// </summary>
        private static bool TryGetNamespace(XmlNode topic, out string result)
        {
            if (string.IsNullOrEmpty(topic.Prefix) || string.IsNullOrEmpty(topic.NamespaceURI))
            {
                result = null;
                return false;
            }
            result = $"xmlns:{topic.Prefix}=\"{topic.NamespaceURI}\"";
            return true;
        }
    }
}
