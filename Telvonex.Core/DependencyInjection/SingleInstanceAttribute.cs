using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>The container makes one instance of the class and hands out that one.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class SingleInstanceAttribute : Attribute
    {
    }
}
