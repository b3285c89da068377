using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Marks a contract method whose reply may take long (e.g. a directory search), so callers and
    /// gateways do not give up on it early.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExpectedSlowResponseAttribute : Attribute
    {
    }
}
