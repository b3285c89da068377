/*
 * Extends the map button with an on/off state. IsChecked starts from the configuration's
 * ButtonState and is then updated from the subscription service's StateChanged events while
 * loaded. It decides both the label shown and the state sent on click.
 */
using Telvonex.Core.Logging;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Views.Map.Buttons
{
    public class ToggleButtonMapItemViewModel : ButtonMapItemViewModel
    {
        /// <summary>
        /// Kept from construction and used for subscribing and for filtering events, so a later
        /// replacement of the Configuration property does not change which button's events are
        /// matched.
        /// </summary>
        private readonly ButtonConfiguration configuration;
        private readonly IButtonSubscriptionService buttonSubscriptionService;

        public ToggleButtonMapItemViewModel(
            ButtonConfiguration configuration,
            IButtonSubscriptionService buttonSubscriptionService,
            IButtonConfigurationService configurationService)
            : base(configuration, configurationService)
        {
            this.configuration = configuration;
            this.buttonSubscriptionService = buttonSubscriptionService;

            IsChecked = configuration.ButtonState == ButtonState.Toggled;
        }

        /// <summary>
        /// When checked, shows UntoggleLabel if set, else Label; when unchecked, always Label.
        /// </summary>
        public override string Label => IsChecked ? Configuration.UntoggleLabel ?? Configuration.Label : Configuration.Label;

        public bool IsChecked
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Label depends on IsChecked, so each change must also refresh the label binding.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Label)));
            }
        }

        public override ButtonState State => IsChecked ? ButtonState.Toggled : ButtonState.Untoggled;

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Without an Id, no update could match this button, so no handler is attached.
            // OnUnloaded repeats the same check, so it detaches only what was attached.
            if (configuration?.Id != null)
            {
                buttonSubscriptionService.StateChanged += OnStateChanged;
            }
            else
            {
                Log.Info("Can't subscribe to state changes. configuration has no Id");
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (configuration?.Id != null)
            {
                buttonSubscriptionService.StateChanged -= OnStateChanged;
            }
            else
            {
                Log.Info("Can't unsubscribe to state changes. configuration has no Id");
            }
        }

        private void HandleButtonStateChanged(ButtonStateUpdate state)
        {
            IsChecked = state.NewState == ButtonState.Toggled;
        }

        private void OnStateChanged(object sender, ButtonStateChangedEventArgs e)
        {
            // The service raises events for every button; only an update whose server and button
            // Id both match this configuration changes IsChecked.
            if (e.ServerId != configuration.ServerId || e.Update.ButtonId != configuration.Id)
            {
                return;
            }

            HandleButtonStateChanged(e.Update);
        }
    }
}
