/*
 * Delivers coalesced network-change notifications to callbacks. Register and Receive each build a
 * private Notifications object that subscribes to an INetworkChange event. The first event in a
 * quiet period schedules one delayed callback, and events that arrive before it fires only fold in
 * their address-changed flag. Register keeps one CancellationTokenSource per callback so that
 * Unregister can cancel it, and cancellation unsubscribes the handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telvonex.Core.Logging;
using CA.Core.Threading;
using JetBrains.Annotations;

namespace Telvonex.Net
{
  public class NetworkChangeNotifications : INetworkChangeNotifications
  {
    private readonly INetworkChange networkChange;
    private static readonly TimeSpan DefaultHysteresis = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Holds one token source per registered callback. A second Register with an equal delegate is
    /// ignored and keeps its first hysteresis.
    /// </summary>
    private readonly Dictionary<Action<bool>, CancellationTokenSource> actions =
      new Dictionary<Action<bool>, CancellationTokenSource>();

    public NetworkChangeNotifications() : this(new NetworkChangeWrapper())
    {
    }

    public NetworkChangeNotifications([NotNull] INetworkChange networkChange)
    {
      this.networkChange = networkChange;
    }

    public void Register(Action<bool> notifications)
    {
      Register(DefaultHysteresis, notifications);
    }

    public void Register(TimeSpan hysteresis, Action<bool> notifications)
    {
      lock (actions)
      {
        if (!actions.TryGetValue(notifications, out var registration))
        {
          registration = new CancellationTokenSource();
          actions[notifications] = registration;
          Receive(hysteresis, registration.Token, notifications);
        }
      }
    }

    public void Unregister(Action<bool> notifications)
    {
      lock (actions)
      {
        if (actions.TryGetValue(notifications, out var registration))
        {
          // Cancelling the token runs the callback that Notifications registered on it, and that
          // callback removes the NetworkChanged handler.
          registration.Cancel();
          actions.Remove(notifications);
        }
      }
    }

    public void Receive(CancellationToken ct, Action<bool> notifications)
    {
      Receive(DefaultHysteresis, ct, notifications);
    }

    public void Receive(TimeSpan hysteresis, CancellationToken ct, Action<bool> notifications)
    {
      var notification = new Notifications(networkChange, hysteresis, ct, notifications);
      notification.StartReceiveChangedEvents();
    }

    private class Notifications
    {
      private readonly INetworkChange networkChange;
      private readonly TimeSpan hysteresis;
      private readonly CancellationToken ct;
      private readonly Action<bool> notifications;
      private readonly object syncRoot = new object();
      private bool isNotificationScheduled;
      private bool isCanceled;
      private bool hasAddressChanged;

      public Notifications(INetworkChange networkChange, TimeSpan hysteresis, CancellationToken ct, Action<bool> notifications)
      {
        this.networkChange = networkChange;
        this.hysteresis = hysteresis;
        this.ct = ct;
        this.notifications = notifications;

        // Hooked up before subscribing, so cancelling ct, as Unregister does, detaches this
        // listener from the network event.
        ct.Register(CancelReceiveChangedEvents);
      }

      public void StartReceiveChangedEvents()
      {
        Log.Debug("Starting");
        networkChange.NetworkChanged += NetworkChanged;
      }

      private void CancelReceiveChangedEvents()
      {
        lock (syncRoot)
        {
          isCanceled = true;
        }

        Log.Debug("Canceled");
        networkChange.NetworkChanged -= NetworkChanged;
      }

      private void NetworkChanged(object sender, NetworkChangedEventArgs e)
      {
        lock (syncRoot)
        {
          // Address changes are ORed across all events in the window, so one true among several
          // false events yields true.
          hasAddressChanged = hasAddressChanged || e.IsServerAddressChanged;
          // Only the first event of a window schedules a send; later events just merge their flag.
          if (isNotificationScheduled || isCanceled)
          {
            return;
          }

          isNotificationScheduled = true;
        }

        // Scheduled outside the lock. With a 10 s hysteresis, events at 0 s and 3 s yield one
        // callback about 10 s after the first.
        Run.Delayed(hysteresis, ct, SendNotification);
      }

      private void SendNotification()
      {
        bool isAddressChanged;
        lock (syncRoot)
        {
          isAddressChanged = hasAddressChanged;
          // Cleared before the cancel check, so the next window starts from false.
          hasAddressChanged = false;
          if (isCanceled)
          {
            return;
          }

          // Cleared only after the snapshot, so an event that arrives during the callback opens a
          // new window.
          isNotificationScheduled = false;
        }

        Log.Debug("Send network changed notification");
        notifications(isAddressChanged);
      }
    }
  }
}
