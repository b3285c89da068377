/*
 * Backs one configurable rule button: it exposes label, tooltip, visibility and toggle state from
 * a ButtonConfiguration and sends a state to the server when the button is clicked. It can follow
 * state changes pushed by a subscription service that is shared by all buttons. Subscribing needs
 * a button Id and is guarded against registering twice. Dispose unsubscribes. UpdateConfiguration
 * swaps in a new configuration and raises change notifications for every property.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Common.UI.Controls.ManualButtons.Private
{
    internal class ManualTriggerButtonViewModel : ViewModelBase, IDisposable
    {
        // External dependencies
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;

        // Properties
        private ButtonConfiguration buttonConfiguration;

        /// <summary>
        /// Tracks whether the StateChanged handler is attached, so repeated subscribe or
        /// unsubscribe calls neither add a second handler nor remove a missing one.
        /// </summary>
        private bool isSubscribed = false;
        private bool isDisposed = false;

        public ManualTriggerButtonViewModel(ButtonConfiguration buttonConfiguration, IButtonConfigurationService buttonConfigurationService, IButtonSubscriptionService buttonSubscriptionService)
        {
            Parameter.RequiresNotNull(buttonConfiguration);

            this.buttonConfiguration = buttonConfiguration;
            this.buttonConfigurationService = buttonConfigurationService;
            this.buttonSubscriptionService = buttonSubscriptionService;

            ButtonCommand = new RelayCommandAsync(ExecuteButtonCommandAsync);
            // The initial check state mirrors the configuration: only Toggled starts checked.
            IsChecked = buttonConfiguration.ButtonState == ButtonState.Toggled;
        }

        public ICommand ButtonCommand { get; }

        public int? ButtonId => buttonConfiguration.Id;

        public string Label => buttonConfiguration.Label;

        /// <summary>
        /// A blank or whitespace-only tooltip is turned into null, so the binding gets no text at
        /// all rather than empty text.
        /// </summary>
        public string ToolTip => !string.IsNullOrWhiteSpace(buttonConfiguration.ToolTip) ? buttonConfiguration.ToolTip : null;

        public bool IsToggleButton => buttonConfiguration.IsToggleButton;

        public string UntoggleLabel => buttonConfiguration.UntoggleLabel;

        /// <summary>
        /// Only the Disabled state collapses the button; every other state keeps it visible.
        /// </summary>
        public Visibility ButtonVisibility => buttonConfiguration.ButtonState == ButtonState.Disabled ? Visibility.Collapsed : Visibility.Visible;

        public bool IsChecked
        {
            get => Property(() => IsChecked);
            set => Property(() => IsChecked, value);
        }

        public void SubscribeToStateChanges()
        {
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't subscribe to state changes. button has no Id");
                return;
            }

            if (ButtonId.HasValue && !isSubscribed)
            {
                buttonSubscriptionService.StateChanged += OnStateChanged;
                isSubscribed = true;
            }
        }

        public void UnsubscribeToStateChanges()
        {
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't unsubscribe to state changes, button has no Id");
                return;
            }

            if (ButtonId.HasValue && isSubscribed)
            {
                buttonSubscriptionService.StateChanged -= OnStateChanged;
                isSubscribed = false;
            }
        }

        public void UpdateConfiguration(ButtonConfiguration newButtonConfiguration)
        {
            buttonConfiguration = newButtonConfiguration;

            // The check state is reset from the new configuration, which overrides any local or
            // pushed state.
            IsChecked = (newButtonConfiguration.ButtonState == ButtonState.Toggled);

            NotifyAllPropertiesChanged();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                UnsubscribeToStateChanges();
            }

            // Once set, later Dispose calls do nothing; with disposing false, only this flag is
            // set.
            isDisposed = true;
        }

        private void OnStateChanged(object sender, ButtonStateChangedEventArgs e)
        {
            // The subscription service raises one event for all buttons, so updates are filtered
            // by server and button Id.
            var hasDifferentServerId = e.ServerId != buttonConfiguration.ServerId;
            var hasDifferentButtonConfig = e.Update.ButtonId != ButtonId;
            if (hasDifferentServerId || hasDifferentButtonConfig) return;

            HandleButtonStateChanged(e.Update);
        }

        private void HandleButtonStateChanged(ButtonStateUpdate buttonStateUpdate)
        {
            // Pushed states only matter for toggle buttons; plain buttons ignore them.
            if (!IsToggleButton)
            {
                return;
            }

            IsChecked = buttonStateUpdate.NewState == ButtonState.Toggled;
        }

        private async Task ExecuteButtonCommandAsync()
        {
            Log.Info("ControlEvent - Clicked {0} button with id: {1}", Label, buttonConfiguration.Id);
            // A plain button always sends Toggled; only toggle buttons can send Untoggled.
            var state = ButtonState.Toggled;

            if (IsToggleButton)
            {
                // Checked sends Toggled and unchecked sends Untoggled.
                state = IsChecked ? ButtonState.Toggled : ButtonState.Untoggled;
            }

            // Without an Id the server call is skipped, although the state was already computed.
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't set button state, button has no Id");
                return;
            }

            try
            {
                await buttonConfigurationService.SetStateAsync(buttonConfiguration.Id.Value, state, buttonConfiguration.ServerId);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the local check state is flipped back, for plain buttons as
                // well; other exceptions are not caught here.
                IsChecked = !IsChecked;
                Log.Warn("TaskCanceledException when setting button state.");
            }
        }
    }
}
