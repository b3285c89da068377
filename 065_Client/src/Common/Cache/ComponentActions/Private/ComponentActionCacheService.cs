using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Client.Common.Cache.ComponentActions.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.Cache.ComponentActions.Private
{
    /// <summary>
    /// Singleton cache of component actions for all connected servers, told apart by ServerId. WindowsClientApi
    /// has no contract that lists a server's component actions (only ComponentActionGroupStatus), so a flush
    /// fetches nothing and the cache holds only what it is given; a removed server's actions leave with it.
    /// </summary>
    [SingleInstance]
    internal class ComponentActionCacheService : AggregatedCacheServiceBase, IComponentActionCacheService
    {
        public event EventHandler<ComponentActionsEventArgs> ComponentActionsChanged;

        private readonly Guard<List<ComponentAction>> componentActions = new Guard<List<ComponentAction>>();

        public ComponentActionCacheService(IServerInformationService serverInformationService, Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
        }

        public override void Clear()
        {
            base.Clear();

            componentActions.Write(actions => actions.Clear());
        }

        public IReadOnlyList<ComponentAction> GetComponentActions(Func<ComponentAction, bool> filter = null)
        {
            return componentActions.Read(actions => filter != null ? actions.Where(filter).ToList() : actions.ToList());
        }

        protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            return Task.CompletedTask;
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);

            List<ComponentAction> removedActions = new List<ComponentAction>();
            componentActions.Write(actions =>
            {
                removedActions = actions.Where(a => a.ServerId == serverId).ToList();
                foreach (var action in removedActions)
                {
                    actions.Remove(action);
                }
            });

            if (removedActions.Count > 0)
            {
                ComponentActionsChanged?.Invoke(this, new ComponentActionsEventArgs(removedActions));
            }
        }
    }
}
