/*
 * Mirrors the notification service's current message into bindable properties, gated by the user
 * setting that enables the notification area. On load it subscribes to the service's
 * MessageChanged and to the settings' PropertyChanged, then pulls the current message at once so
 * the view is right without waiting for an event. On unload it unsubscribes from both. Every path
 * ends in HandleOnMessageChanged, and HideCommand advances the service to its next message and
 * shows that one.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;

namespace Client.Common.NotificationArea.Private;

internal class NotificationAreaControlViewModel : ViewModelBase, INotificationAreaControlViewModel
{
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly INotificationAreaService notificationAreaService;

    public NotificationAreaControlViewModel(IGeneralUserSettings generalUserSettings, INotificationAreaService notificationAreaService)
    {
        this.generalUserSettings = generalUserSettings;

        // The lambda captures the constructor parameter rather than the field, which is only
        // assigned further down; either way it runs only after construction has finished.
        HideCommand = new RelayCommand(() =>
        {
            var nextMessage = notificationAreaService.NextMessage();
            HandleOnMessageChanged(this, nextMessage);
        });

        this.notificationAreaService = notificationAreaService;
    }

    public string Message { get => Get<string>(); private set => Set(value); }

    public ICommand MessageExecuteCommand { get => Get<ICommand>(); private set => Set(value); }

    public ICommand HideCommand { get => Get<ICommand>(); private set => Set(value); }

    public bool ShowNotification { get => Get<bool>(); private set => Set(value); }

    public override void OnLoaded()
    {
        base.OnLoaded();

        notificationAreaService.MessageChanged += HandleOnMessageChanged;
        generalUserSettings.PropertyChanged += HandleOnUserSettingsChanged;

        HandleOnMessageChanged(this, notificationAreaService.CurrentMessage());
    }

    public override void OnUnloaded()
    {
        notificationAreaService.MessageChanged -= HandleOnMessageChanged;
        generalUserSettings.PropertyChanged -= HandleOnUserSettingsChanged;

        base.OnUnloaded();
    }

    private void HandleOnUserSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only changes to IsNotificationAreaEnabled matter; toggling it re-evaluates the current
        // message, so the area appears or disappears at once.
        if (e.PropertyName != nameof(IGeneralUserSettings.IsNotificationAreaEnabled))
        {
            return;
        }

        HandleOnMessageChanged(this, notificationAreaService.CurrentMessage());
    }

    private void HandleOnMessageChanged(object sender, MessageAddedEventArgs args)
    {
        // A null args means there is no message. When hidden, Message and MessageExecuteCommand
        // keep their previous values; for example, turning the setting off with a message pending
        // sets ShowNotification to false and leaves the old text in place.
        var showNotification = args != null && generalUserSettings.IsNotificationAreaEnabled;
        ShowNotification = showNotification;

        if (!showNotification)
        {
            return;
        }

        Message = args.Message;
        MessageExecuteCommand = args.ActionCommand;
    }
}
