using System;
using System.Reflection;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Client
{
    /// <summary>
    /// Transparent proxy of a service contract: hands every call to the <see cref="RemotingClient"/>.
    /// Public and unsealed: DispatchProxy derives the proxy type from it in an assembly of its own.
    /// </summary>
    public class RemoteProxy : DispatchProxy
    {
        private RemotingClient client;
        private Type contract;

        internal static object Create(Type contract, RemotingClient client)
        {
            var proxy = ProxyFactory.Create<RemoteProxy>(contract);
            proxy.contract = contract;
            proxy.client = client;
            return proxy;
        }

        public override string ToString() => "Proxy of " + contract.FullName;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            return client.Invoke(contract, method, args);
        }
    }
}
