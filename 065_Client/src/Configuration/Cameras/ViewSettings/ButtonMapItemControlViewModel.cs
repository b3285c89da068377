/*
 * Presents one configured button placed on a map canvas. It exposes the button's label, tooltip,
 * toggle state and position for binding, and runs a command that sends the button's new state to a
 * server. The constructor seeds IsChecked from the configuration's ButtonState.
 * SubscribeToStateChanges records the selected server and listens for state updates, which change
 * IsChecked for toggle buttons only. The server recorded at subscription is also the one the click
 * command targets, so until SubscribeToStateChanges runs, serverId holds its default value. A
 * configuration without an Id neither subscribes nor sends state; it only logs.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Configuration.Cameras.ViewSettings
{
    public class ButtonMapItemControlViewModel : MapItemControlViewModelBase
    {
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICommand buttonCommand;

        private ButtonConfiguration buttonConfiguration;
        /// <summary>
        /// Set only in SubscribeToStateChanges, and read both to filter incoming state events and
        /// as the target server of SetStateAsync.
        /// </summary>
        private ServerId serverId;

        public ButtonMapItemControlViewModel(ButtonConfiguration buttonConfiguration, IButtonConfigurationService buttonConfigurationService, 
            IButtonSubscriptionService buttonSubscriptionService, IServerSelectionService serverSelectionService)
        {
            Parameter.RequiresNotNull(buttonConfiguration);

            this.buttonConfiguration = buttonConfiguration;
            this.buttonConfigurationService = buttonConfigurationService;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.serverSelectionService = serverSelectionService;
            // The click is routed through the async command, so the task from SetStateAsync is
            // what the command awaits.
            this.buttonCommand = new RelayCommandAsync(ExecuteButtonCommandAsync);
            // For example, a configuration that is Toggled starts checked, while Untoggled or
            // Disabled starts unchecked.
            IsChecked = buttonConfiguration.ButtonState == ButtonState.Toggled;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }

        #region Fields

        public double PosX { get; set; }

        public double PosY { get; set; }

        /// <summary>
        /// Assigning a point also sets IsDirty, whereas SetButtonPositionInMap writes PosX and PosY
        /// directly and leaves IsDirty as it was.
        /// </summary>
        public Point CanvasPosition
        {
            set
            {
                PosX = value.X;
                PosY = value.Y;
                IsDirty = true;
            }
            get => new Point(PosX, PosY);
        }

        public bool IsDirty { get; set; }

        /// <summary>
        /// A configuration without an Id reads as 0 here.
        /// </summary>
        public int ButtonConfigurationId => buttonConfiguration.Id.GetValueOrDefault();

        public string Label => buttonConfiguration.Label;

        public string ToolTip => buttonConfiguration.ToolTip;

        public string UntoggleLabel => buttonConfiguration.UntoggleLabel;

        public bool IsToggleButton => buttonConfiguration.IsToggleButton;

        public bool IsChecked
        {
            get => Property(() => IsChecked);
            set
            {
                // TextVisibility and ToggleTextVisibility are computed from IsChecked and raise no
                // notice of their own, so they are announced here or the view would keep the old
                // text shown.
                Property(() => IsChecked, value);
                OnPropertiesChanged(() => TextVisibility);
                OnPropertiesChanged(() => ToggleTextVisibility);
                OnPropertiesChanged(() => Label);
                OnPropertiesChanged(() => UntoggleLabel);
            }
        }

        public Visibility TextVisibility => IsChecked ? Visibility.Hidden : Visibility.Visible;

        public Visibility ToggleTextVisibility => IsChecked ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Only Disabled hides the button, and Hidden keeps its layout space on the canvas.
        /// </summary>
        public Visibility ButtonVisibility => buttonConfiguration.ButtonState != ButtonState.Disabled ? Visibility.Visible : Visibility.Hidden;

        public ICommand ButtonCommand => buttonCommand;

        #endregion

        public void SubscribeToStateChanges()
        {
            if (!buttonConfiguration.Id.HasValue)
            {
                Log.Info("Can't subscribe to state changes. buttonConfiguration has no Id");
                return;
            }

            serverId = serverSelectionService.SelectedServerId;
            // UnsubscribeToStateChanges removes this same handler from the service's event.
            buttonSubscriptionService.StateChanged += OnStateChanged;
        }

        public void UnsubscribeToStateChanges()
        {
            if (!buttonConfiguration.Id.HasValue)
            {
                Log.Info("Can't unsubscribe to state changes. buttonConfiguration has no Id");
                return;
            }

            buttonSubscriptionService.StateChanged -= OnStateChanged;
        }

        /// <summary>
        /// Label, ToolTip and the other getters read the new configuration when next fetched, but
        /// only ButtonVisibility is announced, and IsChecked keeps its current value.
        /// </summary>
        public void UpdateConfiguration(ButtonConfiguration newButtonConfiguration)
        {
            buttonConfiguration = newButtonConfiguration;
            OnPropertiesChanged(() => ButtonVisibility);
        }

        /// <summary>
        /// Leaves IsDirty untouched, unlike the CanvasPosition setter.
        /// </summary>
        public void SetButtonPositionInMap(ButtonMapBinding mapBinding)
        {
            PosX = mapBinding.PosX;
            PosY = mapBinding.PosY;
        }

        private void OnStateChanged(object sender, ButtonStateChangedEventArgs e)
        {
            // Updates arrive for every button; only this button on the subscribed server applies.
            if (e.ServerId != serverId || e.Update.ButtonId != buttonConfiguration.Id)
                return;

            HandleButtonStateChanged(e.Update);
        }

        private void HandleButtonStateChanged(ButtonStateUpdate buttonStateUpdate)
        {
            // Plain buttons ignore updates, so their IsChecked stays as the constructor set it.
            if (!IsToggleButton)
                return;

            IsChecked = buttonStateUpdate.NewState == ButtonState.Toggled;
        }

        private Task ExecuteButtonCommandAsync()
        {
            Log.Info("ControlEvent - Clicked {0} button with id: {1}", Label, buttonConfiguration.Id);

            // A plain button always sends Toggled. A toggle button sends Toggled or Untoggled from IsChecked
            // as it stands when the command runs.
            var state = ButtonState.Toggled;
            if (IsToggleButton)
                state = IsChecked ? ButtonState.Toggled : ButtonState.Untoggled;

            // The Id check comes after the state is chosen. Without an Id, an already completed
            // task is returned, so the command finishes without contacting the server.
            if (!buttonConfiguration.Id.HasValue)
            {
                Log.Info("Can't set button state. buttonConfiguration has no Id");
                return Task.FromResult(0);
            }

            // Targets the server recorded by SubscribeToStateChanges, not the one selected at
            // click time.
            return buttonConfigurationService.SetStateAsync(buttonConfiguration.Id.Value, state, serverId);
        }
    }
}
