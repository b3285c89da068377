using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Telvonex.Remoting.Client
{
    /// <summary>
    /// Transparent proxy of a service contract: hands every call to the <see cref="RemotingClient"/>.
    /// </summary>
    internal sealed class RemoteProxy : RealProxy
    {
        private readonly RemotingClient client;
        private readonly Type contract;

        public RemoteProxy(Type contract, RemotingClient client)
            : base(contract)
        {
            this.contract = contract;
            this.client = client;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;

            if (method.DeclaringType == typeof(object))
            {
                switch (method.Name)
                {
                    case nameof(GetType):
                        return new ReturnMessage(contract, null, 0, call.LogicalCallContext, call);
                    case nameof(GetHashCode):
                        return new ReturnMessage(GetHashCode(), null, 0, call.LogicalCallContext, call);
                    case nameof(Equals):
                        return new ReturnMessage(ReferenceEquals(GetTransparentProxy(), call.Args[0]), null, 0, call.LogicalCallContext, call);
                    case nameof(ToString):
                        return new ReturnMessage("Proxy of " + contract.FullName, null, 0, call.LogicalCallContext, call);
                }
            }

            try
            {
                var result = client.Invoke(contract, method, call.Args);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }
    }
}
