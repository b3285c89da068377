namespace WindowsClientApi.Services.RuleHandling.Events
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A description of an event topic.
    /// </summary>
    [DataContract]
    public class TopicDescriptionDto
    {
        /// <summary>
        /// The namespaces list is kept by reference. The private setter fixes the instance but not
        /// its contents, which callers can still change.
        /// </summary>
        public TopicDescriptionDto(bool isStateful, string name, IList<string> namespaces)
        {
            this.IsStateful = isStateful;
            this.Name = name;
            this.Namespaces = namespaces;
        }

        /// <summary>
        /// Gets a value on whether the topic is stateful or not.
        /// </summary>
        [DataMember]
        public bool IsStateful { get; private set; }

        /// <summary>
        /// Gets the topic name.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// The topics namespaces.
        /// </summary>
        [DataMember]
        public IList<string> Namespaces { get; private set; }
    }
}
