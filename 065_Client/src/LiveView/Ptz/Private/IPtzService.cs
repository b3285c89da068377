namespace Client.LiveView.Ptz.Private
{
    using System;
    using System.Drawing;
    using Telvonex.ClientCommunication;
    using Telvonex.UI.Modules.Progress;
    using Client.LiveView.Ptz.Private.Tasks;
    using Telvonex.ClientCommunication.Connection;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// What callers use of <see cref="PtzService"/>.
    /// </summary>
    public interface IPtzService
    {
        MoveTask CreateMoveTask(int cameraId, Direction direction, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ZoomTask CreateZoomTask(int cameraId, int steps, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        CenterTask CreateCenterTask(int cameraId, Point point, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ZoomToAreaTask CreateZoomToAreaTask(int cameraId, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ContinuousPanAndTiltTask CreateContinuousPanAndTiltTask(int cameraId, int panSpeed, int tiltSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ContinuousTraverseTask CreateContinuousTraverseTask(int cameraId, int traverseSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ContinuousZoomTask CreateContinuousZoomTask(int cameraId, int speed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        ContinuousFocusTask CreateContinuousFocusTask(int cameraId, int speed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        GotoPresetTask CreateGotoPresetTask(int cameraId, string presetName, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        RefreshPresetsTask CreateRefreshPresetsTask(int cameraId, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        FocusTask CreateFocusTask(int cameraId, int steps, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);

        AutofocusTask CreateAutofocusTask(int cameraId, OnOff onOff, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted);
    }
}
