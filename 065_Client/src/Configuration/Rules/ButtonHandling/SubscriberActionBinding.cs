/*
 * Pairs a subscriber object with the callback it registered, so the two are stored and retrieved
 * together.
 */
#region using

using System;

#endregion

namespace Client.Configuration.Rules.ButtonHandling;

public class SubscriberActionBinding<T>
{
    public SubscriberActionBinding(object subscriber, Action<T> action)
    {
        Subscriber = subscriber;
        Action     = action;
    }

    public object Subscriber { get; private set; }

    public Action<T> Action { get; private set; }
}
