using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Annotations
{
    /// <summary>
    /// The NATS subject of a channel interface. Each message type on it is sent on "subject.messageId".
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, Inherited = false)]
    public sealed class ChannelAttribute : Attribute
    {
        public ChannelAttribute(string subject)
        {
            Subject = subject;
        }

        public string Subject { get; }

        /// <summary>
        /// False for a fixed subject that is used as it stands (e.g. the broker's own "$SYS" requests).
        /// </summary>
        public bool AppendsMessageId { get; set; } = true;
    }
}
