using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.Video.ButtonHandling;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.ButtonHandling.Private
{
  /// <summary>
  /// One instance exists, so these three subscriptions are made only once for the client.
  /// </summary>
  [SingleInstance]
    class ButtonSubscriptionService : IButtonSubscriptionService
    {
    public ButtonSubscriptionService(IEventMessenger eventMessenger)
    {
      // Handlers are registered here and never removed, so the service lives as long as the
      // messenger.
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
      // Binding may be null; the log is skipped but the conversion and event still run.
      if(e.Binding != null)
      {
        Log.Debug("Binding update. Button id {0}, Action {1}", e.Binding.ButtonConfigurationId, e.Action);
      }
      var update = Converter.ConvertBindingUpdateDto(e);
      BindingChanged?.Invoke(this, new ButtonBindingChangedEventArgs(new ServerId(e.ServerId), update));
    }

    private void HandleConfigUpdate(ButtonConfigurationUpdateEventArgs e)
    {
      // Only configuration updates are checked for null; a null update is dropped and no event is
      // raised.
      if (e == null)
      {
        Log.Debug("ButtonConfigurationUpdate was null.");
        return;
      }
      Log.Debug("ButtonConfiguration update. Button id {0}, Action {1}", e.ButtonConfigurationId, e.Action);
      var update = Converter.ToButtonConfigurationUpdate(e);
      // Every event carries a ServerId built from the message so listeners can tell which server
      // sent it.
      ConfigurationChanged?.Invoke(this, new ButtonConfigurationChangedEventArgs(new ServerId(e.ServerId),update));
    }

    public event EventHandler<ButtonStateChangedEventArgs> StateChanged;
    public event EventHandler<ButtonBindingChangedEventArgs> BindingChanged;
    public event EventHandler<ButtonConfigurationChangedEventArgs> ConfigurationChanged;
  }
}
