namespace Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules
{
    /// <summary>
    ///     An event.
    /// </summary>
    internal class Event
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Event" /> class.
        /// </summary>
        /// <param name="topicFilter">Topic filter of the event.</param>
        /// <param name="messageFilter">Message filter of the event.</param>
        public Event(string topicFilter, string messageFilter)
        {
            // Both filters are opaque strings that are written and read unchanged. A null filter
            // is written as an empty element.
            this.TopicFilter = topicFilter;
            this.MessageFilter = messageFilter;
        }

        /// <summary>
        ///     Gets the topic filter.
        /// </summary>
        public string TopicFilter { get; private set; }

        /// <summary>
        ///     Gets the message filter.
        /// </summary>
        public string MessageFilter { get; private set; }
    }
}
