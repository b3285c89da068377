using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>The class is registered only when the program runs as the ACM product.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class AcmOnlyAttribute : Attribute
    {
    }
}
