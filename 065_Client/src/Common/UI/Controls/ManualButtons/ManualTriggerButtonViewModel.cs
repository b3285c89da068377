/*
 * Backs one manual trigger button: it shows the label, tooltip and toggle flags from a
 * ButtonConfiguration, sends a state to the server when the command runs, and copies server-side
 * state changes into IsChecked. The owner calls SubscribeToStateChanges to capture the selected
 * server and register, and later UnsubscribeToStateChanges. The captured serverId is shared by the
 * subscription, the unsubscription and every SetStateAsync call, so all three use the server that
 * was selected at subscribe time.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.UI.Controls.ManualButtons
{
    public class ManualTriggerButtonViewModel : ViewModelBase
    {
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICommand buttonCommand;
        private ButtonConfiguration buttonConfiguration;
        private ServerId serverId;

        public ManualTriggerButtonViewModel(ButtonConfiguration buttonConfiguration,
            IButtonConfigurationService buttonConfigurationService,
            IButtonSubscriptionService buttonSubscriptionService,
            IServerSelectionService serverSelectionService)
        {
            Parameter.RequiresNotNull(buttonConfiguration);

            this.buttonConfiguration = buttonConfiguration;
            this.buttonConfigurationService = buttonConfigurationService;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.serverSelectionService = serverSelectionService;
            buttonCommand = new RelayCommandAsync(ExecuteButtonCommandAsync);
            // Starts checked only when the configuration already reports Toggled; any other state
            // leaves it unchecked.
            IsChecked = buttonConfiguration.ButtonState == ButtonState.Toggled;
        }

        public ICommand ButtonCommand => buttonCommand;

        public int? ButtonId => buttonConfiguration.Id;

        public string Label => buttonConfiguration.Label;

        public string ToolTip => buttonConfiguration.ToolTip;

        public bool IsToggleButton => buttonConfiguration.IsToggleButton;

        public string UntoggleLabel => buttonConfiguration.UntoggleLabel;

        public bool IsChecked
        {
            get { return Property(() => IsChecked); }
            set { Property(() => IsChecked, value); }
        }

        public void SubscribeToStateChanges()
        {
            // Without an id there is nothing to register against, so the view model stays
            // unsubscribed and only logs.
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't subscribe to state changes. buttonConfiguration has no Id");
                return;
            }

            // The server is remembered here so the later unsubscribe and each click use it, even
            // if the user has since selected another server.
            serverId = serverSelectionService.SelectedServerId;
            buttonSubscriptionService.SubscribeStateChange(this, ButtonId.Value, HandleButtonStateChanged, serverId);
        }

        public void UnsubscribeToStateChanges()
        {
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't unsubscribe to state changes. buttonConfiguration has no Id");
                return;
            }
            
            // Uses the server stored at subscribe time, not the current selection, so the matching
            // registration is removed.
            buttonSubscriptionService.UnsubscribeStateChange(serverId, this, ButtonId.Value);
        }

        /// <summary>
        /// Replaces the configuration and raises every property again, as they all read it; the
        /// subscription keeps the id it was made with, so an id change needs an unsubscribe and
        /// subscribe around this call.
        /// </summary>
        public void UpdateConfiguration(ButtonConfiguration newButtonConfiguration)
        {
            buttonConfiguration = newButtonConfiguration;
            NotifyAllPropertiesChanged();
        }

        private void HandleButtonStateChanged(ButtonStateUpdate buttonStateUpdate)
        {
            // Updates for non-toggle buttons are ignored, so their IsChecked keeps the value set
            // in the constructor.
            if (!IsToggleButton)
            {
                return;
            }

            IsChecked = buttonStateUpdate.NewState == ButtonState.Toggled;
        }

        private async Task ExecuteButtonCommandAsync()
        {
            Log.Info("ControlEvent - Clicked {0} button with id: {1}", Label, buttonConfiguration.Id);

            // Non-toggle buttons always request Toggled; toggle buttons request the state
            // IsChecked holds when the command runs, e.g. checked sends Toggled and unchecked
            // sends Untoggled.
            var buttonState = ButtonState.Toggled;
            if (IsToggleButton)
            {
                buttonState = IsChecked ? ButtonState.Toggled : ButtonState.Untoggled;
            }

            // The click is logged before this check, so a button without an id still leaves a
            // click entry.
            if (!ButtonId.HasValue)
            {
                Log.Info("Can't set button state, buttonConfiguration has no Id");
                return;
            }

            try
            {
                // Any exception other than cancellation propagates out of the command.
                await buttonConfigurationService.SetStateAsync(buttonConfiguration.Id.Value, buttonState, serverId);
            }
            catch(OperationCanceledException)
            {
                // The request was cancelled, so the local check mark is flipped back.
                IsChecked = !IsChecked;
                Log.Warn("TaskCanceledException when setting button state.");
            }            
        }
    }    
}
