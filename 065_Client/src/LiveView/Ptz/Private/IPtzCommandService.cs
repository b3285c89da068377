namespace Client.LiveView.Ptz.Private
{
    using System.Windows;
    using Client.Common.Cameras.Data;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// What callers use of <see cref="PtzCommandService"/>: PTZ moves by camera.
    /// </summary>
    public interface IPtzCommandService
    {
        void Move(CameraModel camera, Direction direction);

        void Zoom(CameraModel camera, int steps);

        void Center(CameraModel camera, Point point, uint imageWidth, uint imageHeight);

        void ZoomToArea(CameraModel camera, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight);

        void ContinuousPanAndTilt(CameraModel camera, int panSpeed, int tiltSpeed);

        void ContinuousTraverse(CameraModel camera, int speed);

        void ContinuousZoom(CameraModel camera, int speed, double duration);

        void ContinuousZoom(CameraModel camera, int speed);

        void ContinuousFocus(CameraModel camera, int speed);

        void GotoPreset(CameraModel camera, string presetName, string presetToken, bool includeAuditLog = true);

        void RefreshPresets(CameraModel camera);

        void Focus(CameraModel camera, int steps);

        void Autofocus(CameraModel camera, OnOff onOff);

        bool HasPtzAccess(CameraModel camera);
    }
}
