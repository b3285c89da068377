/*
 * Aggregated cache of plugin actions with a change event and a query that takes an optional filter
 * predicate.
 */
namespace Client.Common.Cache.PluginActions
{
  using System;
  using System.Collections.Generic;

  using Client.Common.Cache.PluginActions.Data;

  public interface IPluginActionCacheService : IAggregatedCacheService
  {
    event EventHandler<PluginActionsEventArgs> PluginActionsChanged;

    IReadOnlyList<PluginAction> GetPluginActions(Func<PluginAction, bool> filter = null);
  }
}
