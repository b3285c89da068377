using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Annotations
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MessageIdAttribute : Attribute
    {
        public MessageIdAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
