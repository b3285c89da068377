namespace Telvonex.UI.PropertyAttributes.Tasks
{
    using System;

    /// <summary>
    /// Marks an async void method as meant to be one (an event-style entry that awaits the real work).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class AsyncVoidMethodAttribute : Attribute
    {
    }
}
