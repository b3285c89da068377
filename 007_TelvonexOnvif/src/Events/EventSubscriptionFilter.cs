using System.Collections.Generic;
namespace Telvonex.Onvif.Events
{
    /// <summary>
    /// The filter used to create a server side pull point event subscription.
    /// </summary>
    public class EventSubscriptionFilter
    {
        /// <param name="topicFilters">
        /// A server side topic filter.
        /// </param>
        public EventSubscriptionFilter(IReadOnlyList<string> topicFilters, IReadOnlyList<string> namespaces)
        {
            // Lists are stored as given; null is not rejected here.
            TopicFilters = topicFilters;
            Namespaces = namespaces;
        }

        /// <summary>
        /// Each entry is one topic filter expression for the device to apply.
        /// </summary>
        public IReadOnlyList<string> TopicFilters { get; private set; }
        /// <summary>
        /// Namespace declarations the topic filters rely on.
        /// </summary>
        public IReadOnlyList<string> Namespaces { get; private set; }
    }
}
