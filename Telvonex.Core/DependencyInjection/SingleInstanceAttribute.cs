using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>The container makes one instance of the class and hands out that one.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class SingleInstanceAttribute : Attribute
    {
        public SingleInstanceAttribute()
        {
        }

        /// <summary>
        /// Names the service the one instance is handed out as: the container registers it as its interfaces, ahead of
        /// any other scanned class that implements the service.
        /// </summary>
        public SingleInstanceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
