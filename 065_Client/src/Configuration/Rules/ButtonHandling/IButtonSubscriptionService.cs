using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    /// <summary>
    /// Server-side button changes as events.
    /// </summary>
    public interface IButtonSubscriptionService
    {
        event EventHandler<ButtonStateChangedEventArgs> StateChanged;
        event EventHandler<ButtonBindingChangedEventArgs> BindingChanged;
        event EventHandler<ButtonConfigurationChangedEventArgs> ConfigurationChanged;

        /// <summary>
        /// Calls action with every configuration change of the server until unsubscribed.
        /// </summary>
        void SubscribeConfigurationChange(object subscriber, Action<ButtonConfigurationUpdate> action, Telvonex.ClientCommunication.Servers.ServerId serverId);

        void UnsubscribeConfigurationChange(Telvonex.ClientCommunication.Servers.ServerId serverId, object subscriber);

        /// <summary>
        /// Calls action with every change of a button binding to the map (view frame id mapId) of the
        /// server until unsubscribed.
        /// </summary>
        void SubscribeMapBindingChange(object subscriber, int mapId, Action<BindingUpdate> action, Telvonex.ClientCommunication.Servers.ServerId serverId);

        void UnsubscribeMapBindingChange(Telvonex.ClientCommunication.Servers.ServerId serverId, object subscriber, int mapId);
    }
}
