// Stand-in for the ACS server's event publisher: hands each server event to every subscriber.
using System.Collections.Generic;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;

namespace AcsServerHost
{
    public sealed class ServerEvents
    {
        private readonly List<IRemoteResults<Data>> subscribers = new List<IRemoteResults<Data>>();

        public int SubscriberCount
        {
            get
            {
                lock (subscribers)
                {
                    return subscribers.Count;
                }
            }
        }

        public void Subscribe(IRemoteResults<Data> subscriber)
        {
            lock (subscribers)
            {
                subscribers.Add(subscriber);
            }
        }

        public void Unsubscribe(IRemoteResults<Data> subscriber)
        {
            lock (subscribers)
            {
                subscribers.Remove(subscriber);
            }
        }

        public void Publish(ServerEventArgs serverEvent)
        {
            List<IRemoteResults<Data>> current;
            lock (subscribers)
            {
                current = new List<IRemoteResults<Data>>(subscribers);
            }

            foreach (var subscriber in current)
            {
                subscriber.Post(new Data(serverEvent));
            }
        }
    }
}
