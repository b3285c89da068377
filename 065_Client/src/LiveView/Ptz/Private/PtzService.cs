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
    /// Represents the remote Ptz service.
    /// </summary>
    public class PtzService : ServiceBase
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref = "PtzService" /> class.
        /// </summary>
        /// <param name = "remoteServer">The remote server where the service is located.</param>
        public PtzService(IRemoteServer remoteServer)
            : base(remoteServer)
        {
        }

        /// <summary>
        /// Creates a move task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to be moved.</param>
        /// <param name="direction">The direction to move the camera in.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the Move Task is completed.</param>
        /// <returns>A move task.</returns>
        public MoveTask CreateMoveTask(int cameraId, Direction direction, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // The task is only built here, not started; the caller decides when it runs, and
            // taskCompleted is subscribed before that so no completion is missed.
            return new MoveTask(this.RemoteServer, cameraId, direction, taskCompleted);
        }

        /// <summary>
        /// Creates a zoom task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="steps">The steps to zoom.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the Zoom Task is completed.</param>
        /// <returns>A zoom task.</returns>
        public ZoomTask CreateZoomTask(int cameraId, int steps, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Steps are passed through unchecked, so their sign and range are whatever the remote
            // Zoom call accepts.
            return new ZoomTask(this.RemoteServer, cameraId, steps, taskCompleted);
        }

        /// <summary>
        /// Creates a center task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to center.</param>
        /// <param name="point">The point to center the image around.</param>
        /// <param name="imageWidth">The width of the image.</param>
        /// <param name="imageHeight">The height of the image.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the Center Task is completed.</param>
        /// <returns>A center task.</returns>
        public CenterTask CreateCenterTask(int cameraId, Point point, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Point is in the same pixel space as imageWidth and imageHeight; the server needs
            // both to place the point within the frame, so they must come from the same image.
            return new CenterTask(this.RemoteServer, cameraId, point, imageWidth, imageHeight, taskCompleted);
        }

        /// <summary>
        /// Creates a zoom to area task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="centerPoint">The point to center the image around.</param>
        /// <param name="zoomFactor">The zoom factor to use.</param>
        /// <param name="imageWidth">The width of the image.</param>
        /// <param name="imageHeight">The height of the image.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the ZoomToArea Task is completed.</param>
        /// <returns>A zoom to area task.</returns>
        public ZoomToAreaTask CreateZoomToAreaTask(int cameraId, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // The center point and zoom factor are only meaningful against the given image size,
            // so a resized view must pass its current width and height.
            return new ZoomToAreaTask(this.RemoteServer, cameraId, centerPoint, zoomFactor, imageWidth, imageHeight, taskCompleted);
        }

        /// <summary>
        /// Create a continuous pan and tilt task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to pan and tilt.</param>
        /// <param name="panSpeed">The pan speed to use.</param>
        /// <param name="tiltSpeed">The tilt speed to use.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the ContinuousPanAndTilt Task is completed.</param>
        /// <returns>A continuous pan and tilt task.</returns>
        public ContinuousPanAndTiltTask CreateContinuousPanAndTiltTask(int cameraId, int panSpeed, int tiltSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Pan and tilt speeds go to the server unchanged; this layer applies no range or zero
            // check.
            return new ContinuousPanAndTiltTask(this.RemoteServer, cameraId, panSpeed, tiltSpeed, taskCompleted);
        }

        /// <summary>
        /// Create a continuous traverse task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to traverse.</param>
        /// <param name="traverseSpeed">The traverse speed.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the ContinuousTraverse Task is completed.</param>
        /// <returns>A continuous traverse task.</returns>
        public ContinuousTraverseTask CreateContinuousTraverseTask(int cameraId, int traverseSpeed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // The traverse speed is forwarded as given, with no check on its value.
            return new ContinuousTraverseTask(this.RemoteServer, cameraId, traverseSpeed, taskCompleted);
        }

        /// <summary>
        /// Create a continuous zoom task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to zoom.</param>
        /// <param name="speed">The speed to use.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the ContinuousZoom Task is completed.</param>
        /// <returns>A continuous zoom task.</returns>
        public ContinuousZoomTask CreateContinuousZoomTask(int cameraId, int speed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Speed is forwarded as given; this layer does not clamp or validate it.
            return new ContinuousZoomTask(this.RemoteServer, cameraId, speed, taskCompleted);
        }

        /// <summary>
        /// Create a continuous focus task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to focus.</param>
        /// <param name="speed">The speed to use.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the ContinuousFocus Task is completed.</param>
        /// <returns>A continuous focus task.</returns>
        public ContinuousFocusTask CreateContinuousFocusTask(int cameraId, int speed, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Speed is forwarded as given; this layer does not clamp or validate it.
            return new ContinuousFocusTask(this.RemoteServer, cameraId, speed, taskCompleted);
        }

        /// <summary>
        /// Create a goto preset task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to goto the specified preset position.</param>
        /// <param name="presetName">The preset position where the camera should go.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the GotoPreset Task is completed.</param>
        /// <returns>A goto preset task.</returns>
        public GotoPresetTask CreateGotoPresetTask(int cameraId, string presetName, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // The preset name is not checked here, so a null or unknown name reaches the remote
            // call unchanged.
            return new GotoPresetTask(this.RemoteServer, cameraId, presetName, taskCompleted);
        }

        /// <summary>
        /// Create a refresh preset task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to refresh preset positions on.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the RefreshPreset Task is completed.</param>
        /// <returns>A refresh preset task.</returns>
        public RefreshPresetsTask CreateRefreshPresetsTask(int cameraId, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // This task carries only the camera id; the refresh itself happens on the server.
            return new RefreshPresetsTask(this.RemoteServer, cameraId, taskCompleted);
        }

        /// <summary>
        /// Create a focus task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to focus.</param>
        /// <param name="steps">The steps to focus.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the Focus Task is completed.</param>
        /// <returns>A focus task.</returns>
        public FocusTask CreateFocusTask(int cameraId, int steps, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // Steps are forwarded unchecked, so their sign and range are decided by the remote
            // Focus call.
            return new FocusTask(this.RemoteServer, cameraId, steps, taskCompleted);
        }

        /// <summary>
        /// Create an auto-focus task.
        /// </summary>
        /// <param name="cameraId">The id of the camera to auto-focus.</param>
        /// <param name="onOff">The state to set auto-focus to.</param>
        /// <param name="taskCompleted">An eventhandler which should be invoked when the Autofocus Task is completed.</param>
        /// <returns>An auto-focus task.</returns>
        public AutofocusTask CreateAutofocusTask(int cameraId, OnOff onOff, EventHandler<AsyncTaskCompletedEventArgs> taskCompleted)
        {
            // The OnOff value is passed straight through to the remote Autofocus call.
            return new AutofocusTask(this.RemoteServer, cameraId, onOff, taskCompleted);
        }
    }
}
