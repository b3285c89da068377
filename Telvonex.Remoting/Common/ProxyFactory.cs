using System;
using System.Reflection;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Creates a <see cref="DispatchProxy"/> of a contract known only at run time.
    /// </summary>
    internal static class ProxyFactory
    {
        public static TProxy Create<TProxy>(Type contract)
            where TProxy : DispatchProxy
        {
#if NETFRAMEWORK
            var create = typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create)).MakeGenericMethod(contract, typeof(TProxy));
            return (TProxy)create.Invoke(null, null);
#else
            return (TProxy)DispatchProxy.Create(contract, typeof(TProxy));
#endif
        }
    }
}
