namespace Telvonex.UI.PropertyAttributes.Tasks
{
    using System;

    /// <summary>
    /// States whether a method may be awaited (Asynchronous) or must complete synchronously.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class AsyncSupportAttribute : Attribute
    {
        public AsyncSupportAttribute(AsyncSupport support)
        {
            Support = support;
        }

        public AsyncSupport Support { get; }
    }
}
