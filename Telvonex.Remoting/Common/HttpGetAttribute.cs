using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Marks a contract method that may be called with HTTP GET.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class HttpGetAttribute : Attribute
    {
    }
}
