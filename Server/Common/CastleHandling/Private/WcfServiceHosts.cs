using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Castle.MicroKernel;
using Castle.Windsor;
using Telvonex.Core.Logging;

namespace Server.Common.CastleHandling.Private
{
    /// <summary>
    /// One WCF service host per component of the kernel config that serves a [ServiceContract] interface, at
    /// base address + contract name. The component (a Windsor singleton unless the config says otherwise) is the
    /// service instance.
    /// </summary>
    internal sealed class WcfServiceHosts
    {
        private readonly IWindsorContainer container;
        private readonly Uri baseAddress;
        private readonly List<ServiceHost> hosts = new List<ServiceHost>();

        public WcfServiceHosts(IWindsorContainer container, Uri baseAddress)
        {
            this.container = container;
            this.baseAddress = baseAddress;
        }

        public string[] Addresses => hosts.SelectMany(h => h.Description.Endpoints).Select(e => e.Address.Uri.ToString()).ToArray();

        public void Open()
        {
            foreach (var handler in container.Kernel.GetAssignableHandlers(typeof(object)))
            {
                foreach (var contract in handler.ComponentModel.Services.Where(s => s.IsInterface && s.IsDefined(typeof(ServiceContractAttribute), false)))
                {
                    var host = CreateHost(handler, contract);
                    host.Open();
                    hosts.Add(host);
                    Log.Info("WCF service {0} open at {1}", contract.Name, host.Description.Endpoints[0].Address);
                }
            }
        }

        public void Close()
        {
            foreach (var host in hosts)
            {
                if (host.State == CommunicationState.Opened)
                    host.Close();
                else
                    host.Abort();
            }

            hosts.Clear();
        }

        public void ReopenFaulted()
        {
            for (var i = 0; i < hosts.Count; i++)
            {
                if (hosts[i].State != CommunicationState.Faulted)
                    continue;

                var contract = hosts[i].Description.Endpoints[0].Contract.ContractType;
                var handler = container.Kernel.GetHandler(contract);
                hosts[i].Abort();
                hosts[i] = CreateHost(handler, contract);
                hosts[i].Open();
                Log.Info("WCF service {0} opened again", contract.Name);
            }
        }

        private ServiceHost CreateHost(IHandler handler, Type contract)
        {
            var instance = container.Kernel.Resolve(handler.ComponentModel.Name, contract);
            var host = new ServiceHost(instance, new Uri(baseAddress, contract.Name));
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
            host.AddServiceEndpoint(contract, new BasicHttpBinding(), string.Empty);
            return host;
        }
    }
}
