using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Telvonex.DependencyInjection;
using Telvonex.Remoting;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication
{
    /// <summary>
    /// Registers a remoting proxy for every service contract of WindowsClientApi, so a facade
    /// interface can be taken in a constructor like any service. Each proxy is made by the
    /// container's <see cref="IRemotingClient"/> when first resolved.
    /// </summary>
    public static class FacadeInterfaceRegistration
    {
        public static void RegisterRemoteInterfaces(ContainerBuilder builder)
        {
            var register = typeof(FacadeInterfaceRegistration).GetMethod(nameof(RegisterProxy), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var contract in typeof(ISessionFacade).Assembly.GetTypes().Where(IsServiceContract))
            {
                register.MakeGenericMethod(contract).Invoke(null, new object[] { builder });
            }
        }

        private static bool IsServiceContract(Type type) =>
            type.IsInterface && !type.IsGenericTypeDefinition && type.GetCustomAttribute<ServiceContractAttribute>() != null;

        private static void RegisterProxy<TContract>(ContainerBuilder builder)
            where TContract : class
        {
            builder.RegisterProvider(() => (TContract)ServiceResolver.Resolve<IRemotingClient>().CreateProxy(typeof(TContract)));
        }
    }
}
