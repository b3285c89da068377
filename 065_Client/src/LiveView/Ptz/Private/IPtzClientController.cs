namespace Client.LiveView.Ptz.Private
{
    using System.Windows;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// What callers use of <see cref="PtzClientController"/>: the PTZ moves of one camera.
    /// </summary>
    public interface IPtzClientController
    {
        bool IsServerConnected { get; }

        void Move(Direction direction);

        void Zoom(int steps);

        void Center(Point point, uint imageWidth, uint imageHeight);

        void ZoomToArea(Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight);

        void ContinuousPanAndTilt(int panSpeed, int tiltSpeed);

        void ContinuousTraverse(int traverseSpeed);

        void ContinuousZoom(int speed, double duration);

        void ContinuousZoom(int speed);

        void ContinuousFocus(int speed);

        void GotoPreset(string presetName, string presetToken, bool includeAuditLog = true);

        void RefreshPresets();

        void Focus(int steps);

        void Autofocus(OnOff onOff);
    }
}
