using System;

namespace Telvonex.UI.ResourceCache
{
    /// <summary>
    /// The pack URI of the image a resource cache property gives.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ResourceAttribute : Attribute
    {
        public ResourceAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}
