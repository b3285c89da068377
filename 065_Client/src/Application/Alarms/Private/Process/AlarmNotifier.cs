using System;
using System.Threading.Tasks;
using System.Windows.Media;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using Client.Application.Notifications;
using Client.Application.Settings;
using Client.Common.Sound;

using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Process;

/// <summary>
/// Tells the user of a new alarm as the user settings ask: a pop-up when alarm notifications are on,
/// and the chosen sound (none, a beep or a sound file).
/// </summary>
[SingleInstance]
public class AlarmNotifier : Client.Application.Alarms.IAlarmNotifier
{
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly INotificationService notificationService;

    /// <summary>
    /// Made on the UI thread at the first sound file played; one player serves every alarm.
    /// </summary>
    private MediaPlayer player;

    public AlarmNotifier(IGeneralUserSettings generalUserSettings, INotificationService notificationService)
    {
        this.generalUserSettings = generalUserSettings;
        this.notificationService = notificationService;
    }

    public void ShowAlarmNotification(AlarmDto alarm)
    {
        if (generalUserSettings.IsAlarmsTaskbarNotificationEnabled)
        {
            notificationService.ShowNotification(new Notification(alarm.Title, alarm.Description));
        }

        switch (generalUserSettings.SelectedSoundType)
        {
            case SoundType.Beep:
                // Console.Beep blocks until the tone ends, so it runs off the calling thread.
                Task.Run(() => Console.Beep()).FailOnFaulted();
                break;
            case SoundType.CustomFile:
                PlaySoundFile(generalUserSettings.SoundFilePath);
                break;
        }
    }

    private void PlaySoundFile(string soundFilePath)
    {
        if (!Uri.TryCreate(soundFilePath, UriKind.Absolute, out Uri soundFileUri))
        {
            Log.Warn($"Alarm sound not played, the sound file path '{soundFilePath}' is not absolute");
            return;
        }

        System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
        {
            if (player == null)
            {
                player = new MediaPlayer();
                // Open only loads the media, so playback starts once the file has opened.
                player.MediaOpened += (_, _) => player.Play();
                player.MediaFailed += (_, e) => Log.Warn($"Alarm sound could not be played: {e.ErrorException?.Message}");
            }

            player.Volume = 1;
            player.Open(soundFileUri);
        }));
    }
}
