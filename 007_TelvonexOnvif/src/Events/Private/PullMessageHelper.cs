/*
 * Builds PullMessages requests and turns their responses into PullMessagesResult values. A
 * response passes through ToRetrieveEventsResult, then ToEventOccurrence walks each notification,
 * and ParseOnvifEvent reads source, key, data and UTC time from the message XML through
 * EventDataFactory. Faulty parts are logged at debug level and skipped rather than thrown, so a
 * partly bad response still yields its good events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
 using Telvonex.Core.Contracts;
 using Telvonex.Core.Logging;
 using Telvonex.Onvif.Api;
 using DateTime = System.DateTime;
 using Telvonex.Onvif.Api.EventServices;

namespace Telvonex.Onvif.Events.Private
{
    internal class PullMessageHelper
    {
        /// <summary>
        /// One shared empty array serves as the request's extension elements, so requests carry no
        /// extra XML and no array is allocated per call.
        /// </summary>
        private static readonly XmlElement[] Any = Array.Empty<XmlElement>();
        public static PullMessagesRequest CreatePullMessagesRequest(string timeout, int messageLimit)
        {
              return new PullMessagesRequest(timeout, messageLimit, Any);
        }

        public static PullMessagesResult ToRetrieveEventsResult(PullMessagesResponse response)
        {
            if (response == null)
            {
                Log.Debug($"Failed to extract OnvifEvent: {nameof(response)} was null");
                // With no response there are no device times either, so both times are default
                // DateTime values.
                return new PullMessagesResult(
                    new List<EventOccurrence>(),
                    new DateTime(),
                    new DateTime());
            }

            if (response.NotificationMessage == null)
            {
                Log.Debug($"Failed to extract OnvifEvent: {nameof(response.NotificationMessage)} was null");
                return new PullMessagesResult(new List<EventOccurrence>(),
                    response.TerminationTime,
                    response.CurrentTime);
            }
            
            return new PullMessagesResult(
                ToEventOccurrence(response.NotificationMessage),
                response.TerminationTime,
                response.CurrentTime);
        }
        
        private static IReadOnlyList<EventOccurrence> ToEventOccurrence(
            NotificationMessageHolderType[] notificationMessages)
        {
            var events = new List<EventOccurrence>();
            // ToRetrieveEventsResult has already ruled out a null array, so only the empty case is
            // handled here.
            if (!notificationMessages.Any())
            {
                Log.Debug("Failed to extract OnvifEvent: Received message with empty notification message");
                return events;
            }
            
            foreach (var message in notificationMessages)
            {
                // A null message, Topic or Any all become null here and are skipped, like an empty
                // topic array.
                var topics = message?.Topic?.Any;
                if (topics == null || topics.Length == 0)
                {
                    Log.Debug("Received notification message with empty or no topics attached to a message");
                    continue;
                }

                var xmlElement = message.Message;
                if (xmlElement == null)
                {
                    Log.Debug("Received notification message with empty message. Topic {0}", topics.First());
                    continue;
                }

                // Extra topics are logged but not rejected: each topic with a Value becomes its
                // own event sharing the same message XML, so two topics give two events.
                if (topics.Length > 1)
                {
                    Log.Debug(
                        "Received notification message with unexpected number of topics attached to a" +
                        "  message. Number of topics: {0} (expected 1), message: {1}",
                        topics.Length,
                        xmlElement);
                }
                
                events.AddRange(topics.Where(t => t.Value != null)
                    .Select(topic => ParseOnvifEvent(topic.Value, xmlElement)));
            }

            return events;
        }
        
        private static EventOccurrence ParseOnvifEvent(string topic, XmlNode message)
        {
            Parameter.RequiresNotNull(message);
            Parameter.RequiresNotNull(topic);
            var sourceData = EventDataFactory.ExtractAttributeData(message, EventConstants.SourceName);
            var keyData = EventDataFactory.ExtractAttributeData(message, EventConstants.KeyName);
            var dataData = EventDataFactory.ExtractAttributeData(message, EventConstants.DataName);
            var utcTime = EventDataFactory.ExtractUtcTime(message);
            // Two times are kept: the one parsed from the message and the local UTC time of
            // parsing.
            return new EventOccurrence(topic, sourceData, keyData, dataData, utcTime, DateTime.UtcNow);
        }
    }
}
