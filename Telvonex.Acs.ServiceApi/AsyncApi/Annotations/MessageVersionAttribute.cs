using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Annotations
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MessageVersionAttribute : Attribute
    {
        public MessageVersionAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
