namespace Client.Configuration.Cameras.ViewSettings.Private
{
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;

  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;

  using Client.Configuration.Rules.ButtonHandling;

  /// <summary>
  /// ViewModel for <see cref="MapItem"/> controls which holds the configuration of <see cref="ButtonMap"/> type buttons.
  /// </summary>
  public class ButtonMapItemControlViewModel : MapItemControlViewModelBase
  {
    private readonly IButtonConfigurationService buttonConfigurationService;
    private readonly IButtonSubscriptionService buttonSubscriptionService;
    private readonly IServerSelectionService serverSelectionService;
    private readonly ICommand buttonCommand;

    private ButtonConfiguration buttonConfiguration;
    private ServerId serverId;

    /// <summary>
    /// Initializes a new instance of the <see cref="ButtonMapItemControlViewModel"/> class.
    /// </summary>
    /// <param name="buttonConfiguration">The button config item this control controls.</param>
    /// <param name="buttonConfigurationService">The service for viewing and editing button configurations.</param>
    /// <param name="buttonSubscriptionService">The <see cref="ButtonConfiguration"/> subscription service.</param>
    /// <param name="serverSelectionService">The server selection service.</param>
    public ButtonMapItemControlViewModel(ButtonConfiguration buttonConfiguration, IButtonConfigurationService buttonConfigurationService, 
                                         IButtonSubscriptionService buttonSubscriptionService, IServerSelectionService serverSelectionService)
    {
      Parameter.RequiresNotNull(buttonConfiguration);
      this.buttonConfiguration = buttonConfiguration;
      this.buttonConfigurationService = buttonConfigurationService;
      this.buttonSubscriptionService = buttonSubscriptionService;
      this.serverSelectionService = serverSelectionService;
      this.buttonCommand = new RelayCommandAsync(this.ExecuteButtonCommandAsync);

      // The initial checked state is taken from the stored button state.
      this.IsChecked = this.buttonConfiguration.ButtonState == ButtonState.Toggled;
      // Both alignments default to Center.
      this.HorizontalAlignment = HorizontalAlignment.Center;
      this.VerticalAlignment = VerticalAlignment.Center;
    }

    /// <summary>
    /// Gets or sets the X position in the <see cref="ButtonMap"/>
    /// </summary>
    public double PosX { get; set; }

    /// <summary>
    /// Gets or sets the Y position in the <see cref="ButtonMap"/>
    /// </summary>
    public double PosY { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="Rules.ButtonBinding"/> position on the <see cref="Rules.ButtonMap"/>
    /// </summary>
    public Point CanvasPosition
    {
      get
      {
        return new Point(this.PosX, this.PosY);
      }

      set
      {
        this.PosX = value.X;
        this.PosY = value.Y;

        // Only a change through CanvasPosition marks the position as dirty; setting PosX, PosY or
        // calling SetButtonPositionInMap does not.
        this.IsDirty = true;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the position on the <see cref="ButtonMap"/> has been changed.
    /// </summary>
    public bool IsDirty { get; set; }

    /// <summary>
    /// Gets the unique ButtonConfiguration Id.
    /// </summary>
    public int ButtonConfigurationId
    {
      get
      {
        // A configuration without an Id is reported as 0.
        return this.buttonConfiguration.Id ?? 0;
      }
    }

    /// <summary>
    /// Gets the Button label.
    /// </summary>
    public string Label
    {
      get
      {
        return this.buttonConfiguration.Label;
      }
    }

    /// <summary>
    /// Gets the Button ToolTip.
    /// </summary>
    public string ToolTip
    {
      get
      {
        return this.buttonConfiguration.ToolTip;
      }
    }

    /// <summary>
    /// Gets the Untoggle label, this is the label that shows if the button is toggled on.
    /// </summary>
    public string UntoggleLabel
    {
      get
      {
        return this.buttonConfiguration.UntoggleLabel;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the button is a toggle button.
    /// </summary>
    public bool IsToggleButton
    {
      get
      {
        return this.buttonConfiguration.IsToggleButton;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the button is checked
    /// </summary>
    public bool IsChecked
    {
      get
      {
        return this.Property<bool>(() => this.IsChecked);
      }

      set
      {
        this.Property<bool>(() => this.IsChecked, value);
        // The visibilities and labels depend on IsChecked, so each change also notifies them for
        // the bindings.
        this.OnPropertiesChanged(() => this.TextVisibility);
        this.OnPropertiesChanged(() => this.ToggleTextVisibility);
        this.OnPropertiesChanged(() => this.Label);
        this.OnPropertiesChanged(() => this.UntoggleLabel);
      }
    }

    /// <summary>
    /// Gets the label text visibility depending on the toggle button state.
    /// </summary>
    public Visibility TextVisibility
    {
      get
      {
        // Exactly one of the label and the untoggle label is visible: the label when unchecked,
        // the untoggle label when checked.
        if (!this.IsChecked)
        {
          return Visibility.Visible;
        }

        return Visibility.Hidden;
      }
    }

    /// <summary>
    /// Gets the untoggle label text visibility depending on the toggle button state
    /// </summary>
    public Visibility ToggleTextVisibility
    {
      get
      {
        if (!this.IsChecked)
        {
          return Visibility.Hidden;
        }

        return Visibility.Visible;
      }
    }
    
    /// <summary>
    /// Gets the command for when a button has been clicked
    /// </summary>
    public ICommand ButtonCommand
    {
      get
      {
        return this.buttonCommand;
      }
    }

    /// <summary>
    /// Subscribes to the state changes for this button.
    /// </summary>
    public void SubscribeToStateChanges()
    {
      // Only a configuration with an Id can be subscribed; unsaved buttons are skipped.
      if (!this.buttonConfiguration.Id.HasValue)
      {
        Log.Info("Can't subscribe to state changes. buttonConfiguration has no Id");
        return;
      }

      // The server is stored so that unsubscribing and clicks use the same server as the
      // subscription, even if the selection later changes.
      this.serverId = this.serverSelectionService.SelectedServerId;
      this.buttonSubscriptionService.SubscribeStateChange(this, (int)this.buttonConfiguration.Id, this.HandleButtonStateChanged, this.serverId);
    }

    /// <summary>
    /// Unsubscribes to the state changes for this button.
    /// </summary>
    public void UnsubscribeToStateChanges()
    {
      if (!this.buttonConfiguration.Id.HasValue)
      {
        Log.Info("Can't unsubscribe to state changes. buttonConfiguration has no Id");
        return;
      }

      // Uses the server stored at subscription time, not the currently selected one.
      this.buttonSubscriptionService.UnsubscribeStateChange(this.serverId, this, (int)this.buttonConfiguration.Id);
    }

    /// <summary>
    /// Updates the local button configuration.
    /// </summary>
    /// <param name="newButtonConfiguration">The new configuration to set.</param>
    public void UpdateConfiguration(ButtonConfiguration newButtonConfiguration)
    {
      // Replaces the configuration only; no change notification is raised for Label, ToolTip or
      // the other derived properties.
      this.buttonConfiguration = newButtonConfiguration;
    }

    /// <summary>
    /// Sets the button position according to the button map configuration.
    /// </summary>
    /// <param name="mapBinding">The button map binding containing the position.</param>
    public void SetButtonPositionInMap(ButtonMapBinding mapBinding)
    {
      this.PosX = mapBinding.PosX;
      this.PosY = mapBinding.PosY;
    }

    private void HandleButtonStateChanged(ButtonStateUpdate buttonStateUpdate)
    {
      // State updates are ignored for plain buttons, which never show a checked state.
      if (!this.IsToggleButton)
      {
        return;
      }

      this.IsChecked = buttonStateUpdate.NewState == ButtonState.Toggled;
    }

    private Task ExecuteButtonCommandAsync()
    {
      Log.Info("ControlEvent - Clicked {0} button with id: {1}", this.Label, this.buttonConfiguration.Id);

      // A plain button always sends Toggled on click.
      var buttonState = ButtonState.Toggled;
      if (this.IsToggleButton)
      {
        // For a toggle button the state sent follows IsChecked, as set by the click before this
        // command runs.
        buttonState = this.IsChecked ? ButtonState.Toggled : ButtonState.Untoggled;
      }
      
      if (!this.buttonConfiguration.Id.HasValue)
      {
        Log.Info("Can't set button state. buttonConfiguration has no Id");
        return Task.FromResult(0);
      }

      // Uses serverId set by SubscribeToStateChanges; it is the default value if that was never
      // called.
      return this.buttonConfigurationService.SetStateAsync((int)this.buttonConfiguration.Id, buttonState, this.serverId);
    }
  }
}
