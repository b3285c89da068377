/*
 * Turns button state, binding and configuration messages from the event messenger into typed
 * events. Configuration updates also go to actions registered per server, and updates whose
 * binding is a map binding go to actions registered per server and map id. Both registries are
 * dictionaries of lists, each guarded by a lock on the dictionary itself. Notify copies the
 * matching list under that lock and runs the actions after releasing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.Video.ButtonHandling;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.ButtonHandling.Private
{
  [SingleInstance]
    class ButtonSubscriptionService : IButtonSubscriptionService
    {
    public ButtonSubscriptionService(IEventMessenger eventMessenger)
    {
      // The handlers are registered once here and never removed, so messages are handled from
      // construction on.
      eventMessenger.Subscribe<ButtonStateUpdateEventArgs>(HandleStatusUpdate);
      eventMessenger.Subscribe<ButtonBindingUpdateEventArgs>(HandleBindingUpdate);
      eventMessenger.Subscribe<ButtonConfigurationUpdateEventArgs>(HandleConfigUpdate);
    }

    private void HandleStatusUpdate(ButtonStateUpdateEventArgs e)
    {
      Log.Debug("Status update. Button id {0}, New state {1}", e.ButtonId, e.NewState);
      var state = Converter.ConvertButtonStateUpdateFromDto(e);
      StateChanged?.Invoke(this, new ButtonStateChangedEventArgs(new ServerId(e.ServerId), state));
    }

    private void HandleBindingUpdate(ButtonBindingUpdateEventArgs e)
    {
      // A null binding is only skipped for logging; the conversion and the BindingChanged event
      // still happen.
      if(e.Binding != null)
      {
        Log.Debug("Binding update. Button id {0}, Action {1}", e.Binding.ButtonConfigurationId, e.Action);
      }
      var update = Converter.ConvertBindingUpdateDto(e);
      BindingChanged?.Invoke(this, new ButtonBindingChangedEventArgs(new ServerId(e.ServerId), update));
      // Only map bindings reach per-map subscribers. For example, an update from server 3 whose
      // binding has MapId 7 runs the actions registered for key (3, 7).
      if (update?.Binding is ButtonMapBinding mapBinding)
      {
        Notify(mapBindingSubscribers, (new ServerId(e.ServerId), mapBinding.MapId), update);
      }
    }

    private void HandleConfigUpdate(ButtonConfigurationUpdateEventArgs e)
    {
      // A null message is logged and dropped, and no event is raised.
      if (e == null)
      {
        Log.Debug("ButtonConfigurationUpdate was null.");
        return;
      }
      Log.Debug("ButtonConfiguration update. Button id {0}, Action {1}", e.ButtonConfigurationId, e.Action);
      var update = Converter.ToButtonConfigurationUpdate(e);
      // The general event is raised before the per-server actions run, and it is raised even when
      // no action is registered.
      ConfigurationChanged?.Invoke(this, new ButtonConfigurationChangedEventArgs(new ServerId(e.ServerId),update));
      Notify(configurationSubscribers, new ServerId(e.ServerId), update);
    }

    // The subscribers' actions by server (configuration) and by server and map (map bindings).
    private readonly Dictionary<ServerId, List<SubscriberActionBinding<ButtonConfigurationUpdate>>> configurationSubscribers = new Dictionary<ServerId, List<SubscriberActionBinding<ButtonConfigurationUpdate>>>();
    private readonly Dictionary<(ServerId, int), List<SubscriberActionBinding<BindingUpdate>>> mapBindingSubscribers = new Dictionary<(ServerId, int), List<SubscriberActionBinding<BindingUpdate>>>();

    public void SubscribeConfigurationChange(object subscriber, Action<ButtonConfigurationUpdate> action, ServerId serverId)
    {
      Subscribe(configurationSubscribers, serverId, subscriber, action);
    }

    public void UnsubscribeConfigurationChange(ServerId serverId, object subscriber)
    {
      Unsubscribe(configurationSubscribers, serverId, subscriber);
    }

    public void SubscribeMapBindingChange(object subscriber, int mapId, Action<BindingUpdate> action, ServerId serverId)
    {
      Subscribe(mapBindingSubscribers, (serverId, mapId), subscriber, action);
    }

    public void UnsubscribeMapBindingChange(ServerId serverId, object subscriber, int mapId)
    {
      Unsubscribe(mapBindingSubscribers, (serverId, mapId), subscriber);
    }

    private static void Subscribe<TKey, T>(Dictionary<TKey, List<SubscriberActionBinding<T>>> subscribers, TKey key, object subscriber, Action<T> action)
    {
      lock (subscribers)
      {
        // A key's list is created on its first subscription.
        if (!subscribers.TryGetValue(key, out var bindings))
        {
          bindings = new List<SubscriberActionBinding<T>>();
          subscribers.Add(key, bindings);
        }

        // No duplicate check is made, so subscribing twice runs the action twice per update.
        bindings.Add(new SubscriberActionBinding<T>(subscriber, action));
      }
    }

    private static void Unsubscribe<TKey, T>(Dictionary<TKey, List<SubscriberActionBinding<T>>> subscribers, TKey key, object subscriber)
    {
      lock (subscribers)
      {
        if (subscribers.TryGetValue(key, out var bindings))
        {
          // Comparison is by reference and removes every action of that subscriber under the key.
          // An unknown key does nothing, and an emptied list stays in the dictionary.
          bindings.RemoveAll(b => b.Subscriber == subscriber);
        }
      }
    }

    // The actions run outside the lock, on a copy, so an action may subscribe or unsubscribe.
    private static void Notify<TKey, T>(Dictionary<TKey, List<SubscriberActionBinding<T>>> subscribers, TKey key, T update)
    {
      List<SubscriberActionBinding<T>> bindings;
      lock (subscribers)
      {
        if (!subscribers.TryGetValue(key, out var current))
        {
          return;
        }

        // The snapshot is taken so that actions can change the list without affecting this loop.
        bindings = current.ToList();
      }

      foreach (var binding in bindings)
      {
        // An exception from one action stops the remaining actions and propagates to the message
        // handler.
        binding.Action(update);
      }
    }

    public event EventHandler<ButtonStateChangedEventArgs> StateChanged;
    public event EventHandler<ButtonBindingChangedEventArgs> BindingChanged;
    public event EventHandler<ButtonConfigurationChangedEventArgs> ConfigurationChanged;
  }
}
