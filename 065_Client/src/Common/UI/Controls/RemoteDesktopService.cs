namespace Client.Common.UI.Controls
{
    using System;
    using Microsoft.Win32;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Tracks session switches (Windows system events): a console or remote disconnect marks the session
    /// disconnected, a connect or unlock marks it connected and runs the restore action.
    /// </summary>
    public class RemoteDesktopService : IRemoteDesktopService
    {
        public bool IsConnectedToSession { get; private set; } = true;

        public Action RestoreAction { get; set; }

        public IStreamController StreamController { get; set; }

        public void SubscribeToEvents()
        {
            SystemEvents.SessionSwitch += OnSessionSwitch;
        }

        public void UnsubscribeToEvents()
        {
            SystemEvents.SessionSwitch -= OnSessionSwitch;
        }

        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleDisconnect:
                case SessionSwitchReason.RemoteDisconnect:
                    IsConnectedToSession = false;
                    break;
                case SessionSwitchReason.ConsoleConnect:
                case SessionSwitchReason.RemoteConnect:
                case SessionSwitchReason.SessionUnlock:
                    IsConnectedToSession = true;
                    RestoreAction?.Invoke();
                    break;
            }
        }
    }
}
