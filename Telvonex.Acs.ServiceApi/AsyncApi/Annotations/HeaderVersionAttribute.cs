using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Annotations
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class HeaderVersionAttribute : Attribute
    {
        public HeaderVersionAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
