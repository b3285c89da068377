/*
 * Sends pan, tilt, zoom, focus and preset operations to a camera given as a CameraModel, in
 * stepped, continuous and point-based forms, and checks whether PTZ access exists.
 */
namespace Client.Views.Cameras
{
	using System;
	using System.Windows;
	using Client.Common.Cameras.Data;
	using Client.Views.Cameras.Private;
    using WindowsClientApi.Video.Ptz;

    public interface IPtzCommandService
    {
        void Move(CameraModel camera, Direction direction);

	    void Zoom(CameraModel camera, int steps);

	    /// <summary>
	    /// The point comes with the image width and height it refers to, so it is read relative to
	    /// that frame.
	    /// </summary>
	    void Center(CameraModel camera, Point point, UInt32 imageWidth, UInt32 imageHeight);

	    void ZoomToArea(CameraModel camera, Point centerPoint, UInt32 zoomFactor, UInt32 imageWidth, UInt32 imageHeight);

	    void ContinuousPanAndTilt(CameraModel camera, Int32 panSpeed, Int32 tiltSpeed);

	    void ContinuousTraverse(CameraModel camera, Int32 speed);

        void ContinuousZoom(CameraModel camera, Int32 speed);

	    void ContinuousFocus(CameraModel camera, Int32 speed);

		/// <summary>
		/// includeAuditLog defaults to true, so a caller has to pass false to skip it.
		/// </summary>
		void GotoPreset(CameraModel camera, String presetName, String presetToken, Boolean includeAuditLog = true);

		void RefreshPresets(CameraModel camera);
	    
		void Focus(CameraModel camera, int steps);
        
        void Autofocus(CameraModel camera, OnOff onOff);
        
        bool HasPtzAccess(CameraModel camera);

        /// <summary>
        /// A second ContinuousZoom overload that adds a duration to the speed.
        /// </summary>
        void ContinuousZoom(CameraModel camera, Int32 speed, Double duration);
    }
}
