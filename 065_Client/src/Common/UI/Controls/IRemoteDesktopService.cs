namespace Client.Common.UI.Controls
{
    using System;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Follows the user's Windows session for a video view: while the session is disconnected (e.g. a remote desktop
    /// left) the view's stream can't be shown; when it is connected again the restore action is run.
    /// </summary>
    public interface IRemoteDesktopService
    {
        bool IsConnectedToSession { get; }

        Action RestoreAction { get; set; }

        IStreamController StreamController { get; set; }

        void SubscribeToEvents();

        void UnsubscribeToEvents();
    }
}
