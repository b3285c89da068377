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
    }
}
