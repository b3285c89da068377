/*
 * Defines the playback states and the contract for controlling one opened stream, which
 * IRenderService.OpenStreamAsync hands back for a render surface. A controller is tied to its
 * surface through SurfaceID, takes playback, zoom and audio commands, reports the view geometry,
 * and exposes live statistics through Metrics.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Telvonex.MediaEngine
{
	/// <summary>
	/// Stopped, Paused and Running get the implicit values 0, 1 and 2, while Closed, Opening and
	/// Intermediate are pinned at 254, 253 and 255.
	/// </summary>
	public enum VideoPlayerState
	{
		Stopped,
		Paused,
		Running,
		// "intermediate" state: paused or running is not in effect
		Intermediate = 255,
		Closed = 254,
		Opening = 253,
	}
	/// <summary>
	/// Controls the playback of video.  Returned via IRenderService when connecting to video
	/// </summary>
	public interface IStreamController
	{
		event EventHandler<BufferingChangedEventArgs> BufferingChanged;
		event EventHandler<GraphErrorArgs> GraphError;
		event EventHandler<EventArgs> QualityChanged;
		event EventHandler<EventArgs> StreamClosed;
		event EventHandler<GraphStateChangedEventArgs> StateChanged;
		event EventHandler<MediaEndedEventArgs> MediaEnded;
		event EventHandler<EventArgs> SourceFilterReconnectionFailed;
		event EventHandler<GraphStepCompletedEventArgs> StepCompleted;
		/// <summary>
		/// Write-only, so callers cannot read the current center back from the controller.
		/// </summary>
		Point CenterPoint { set; }
		StreamConfiguration Configuration { get; }
		IntPtr DewarpingTransform { get; }
		FillMode FillMode { get; set; }
		bool HasAudio { get; }
		bool HasVideo { get; }
		bool IsMuted { get; set; }
		bool IsVisible { get; }
		IStreamMetricObtainer Metrics { get; }
		Size NaturalVideoSize { get; }
		Rect DestinationRectangle { get; }
		VideoPlayerState PlayerState { get; }
		TimeSpan Position { get; set; }
		double SpeedRatio { get; set; }
		RenderSurfaceID SurfaceID { get; }
		Size SurfaceSize { get; }
		int Volume { get; set; }
		double ZoomLevel { get; }
		void Close();
		void ForcePause();
		Point GetImageCoords(Point windowCoords);
		/// <summary>
		/// Callers that omit the argument get fromDecoder set to true.
		/// </summary>
		BitmapSource GetSnapshot(bool fromDecoder = true);
		void Pause();
		void Play();
		void PosterFramePause();
		void RepaintVideo();
		/// <summary>
		/// The frame count is unsigned, so a negative step cannot be requested.
		/// </summary>
		void Step(uint frames);
		void Stop();
		void Zoom(Point mousePosition, double zoomLevel);
	}
}
