/*
 * Mirrors the IPtzCommandService operations without a camera argument, so an implementation acts
 * on a camera of its own. IsServerConnected reports the server connection state.
 */
namespace Client.Views.Cameras.Private
{
	using System;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Video.Ptz;

	public interface IPtzClientController
	{
        /// <summary>
        /// Reflects whether the client is connected to the server.
        /// </summary>
	    Boolean IsServerConnected { get; }

        void Move(Direction direction);

	    void Zoom(int steps);

	    void Center(Point point, UInt32 imageWidth, UInt32 imageHeight);

	    void ZoomToArea(Point centerPoint, UInt32 zoomFactor, UInt32 imageWidth, UInt32 imageHeight);

	    void ContinuousPanAndTilt(Int32 panSpeed, Int32 tiltSpeed);

	    /// <summary>
	    /// traverseSpeed corresponds to the speed argument of ContinuousTraverse on the service.
	    /// </summary>
	    void ContinuousTraverse(Int32 traverseSpeed);
        
	    void ContinuousZoom(Int32 speed);

		void ContinuousFocus(Int32 speed);

	    void GotoPreset(String presetName, String presetToken, Boolean includeAuditLog = true);

	    void RefreshPresets();
	    
	    void Focus(int steps);
        
        void Autofocus(OnOff onOff);

        /// <summary>
        /// A second ContinuousZoom overload that adds a duration, as on IPtzCommandService.
        /// </summary>
        void ContinuousZoom(Int32 speed, Double duration);
	}
}
