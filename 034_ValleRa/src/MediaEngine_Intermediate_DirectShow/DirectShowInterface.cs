/*
 * Wraps a native DirectShow graph manager in a managed, disposable API. Each public method
 * forwards to a static DirectShowGraphManager function and passes it the native pointer held in
 * m_pGraphManager. Playback control, volume, zoom, fill mode and position calls go straight to the
 * manager. The statistics getters first fetch the render metrics object and then read one value
 * from it. Native results become managed types where needed: bitmaps become WPF BitmapSource
 * objects, BSTR names become strings, and tick counts become TimeSpan values. Dispose destroys the
 * native manager and nulls the pointer, so later calls pass a null pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Telvonex.MediaEngine.Property;
using Telvonex.MediaEngine.Shared.Property;
using Telvonex.MediaEngine.Streaming;

namespace MediaEngine_Intermediate_DirectShow {
	public unsafe class DirectShowInterface : IDisposable {
		/// <summary>
		/// Native graph manager that every method hands to DirectShowGraphManager. This instance
		/// owns it, and DestroyGraphManager releases it.
		/// </summary>
		private DirectShowGraphManager* m_pGraphManager;
		private GraphEventDelegate m_internalGraphEventCallback;
		/// <summary>
		/// Target that GraphEventCallback forwards each event code and its two parameters to,
		/// unchanged.
		/// </summary>
		private GraphEventDelegate m_externalGraphEventCallback;

		/// <summary>
		/// Runs the native destructor first and then frees the memory, passing 8 as its size. It
		/// nulls the field afterwards, so a second call finds null and does nothing.
		/// </summary>
		private void DestroyGraphManager() {
			var pGraphManager = m_pGraphManager;
			if(pGraphManager != null) {
				DirectShowGraphManager.__destroy(pGraphManager);
				DirectShowGraphManager.delete(pGraphManager, 8UL);
			}
			m_pGraphManager = null;
		}

		/// <summary>
		/// Returns null when the manager yields no bitmap. Otherwise the native handle is loaded
		/// into a System.Drawing image and copied to a fresh HBITMAP. That copy is turned into a
		/// WPF BitmapSource, which holds its own pixels. Both GDI handles can then be released with
		/// DeleteObject without affecting the returned source.
		/// </summary>
		public BitmapSource GetCurrentImage() {
			var bitmap = DirectShowGraphManager.__getCurrentImage(m_pGraphManager);
			if(bitmap == null) {
				return null;
			}
			var hbitmap = System.Drawing.Image.FromHbitmap(new IntPtr(bitmap)).GetHbitmap();
			var source = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			DirectShowGraphManager.DeleteObject(bitmap);
			DirectShowGraphManager.DeleteObject(hbitmap.ToPointer());
			return source;
		}

		public FillMode GetFillMode() {
			// The native value is cast straight to FillMode, so the two enums must number their
			// modes alike: 0, 1 and 2.
			return (FillMode)DirectShowGraphManager.__getFillMode(m_pGraphManager);
		}

		public int GetState() {
			return DirectShowGraphManager.__getState(m_pGraphManager);
		}

		public int GetVolume() {
			return DirectShowGraphManager.__getVolume(m_pGraphManager);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasAudio() {
			return DirectShowGraphManager.__hasAudio(m_pGraphManager);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Pause() {
			return DirectShowGraphManager.__pause(m_pGraphManager);
		}

		public void PumpPendingEvents() {
			DirectShowGraphManager.__pumpPendingEvents(m_pGraphManager);
		}

		public void RepaintVideo() {
			DirectShowGraphManager.__repaintVideo(m_pGraphManager);
		}

		/// <summary>
		/// The same numeric cast runs in reverse: Uniform (1) reaches the native side as 1.
		/// </summary>
		public void SetFillMode(FillMode value) {
			DirectShowGraphManager.__setFillMode(m_pGraphManager, (VideoFillMode)value);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetVolume(int volume) {
			return DirectShowGraphManager.__setVolume(m_pGraphManager, volume);
		}

		public void SetZoom(int x, int y, double level, [MarshalAs(UnmanagedType.U1)] bool zoomTowardsMouseCursor) {
			DirectShowGraphManager.__setZoom(m_pGraphManager, x, y, level, zoomTowardsMouseCursor);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Run() {
			return DirectShowGraphManager.__run(m_pGraphManager);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Step(uint frames) {
			return DirectShowGraphManager.__step(m_pGraphManager, frames);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Stop() {
			return DirectShowGraphManager.__stop(m_pGraphManager);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateRenderSurfaceGeometry() {
			return DirectShowGraphManager.__updateRenderSurfaceGeometry(m_pGraphManager);
		}

		public uint WaitForEvents(IntPtr handle) {
			// The window or event handle is passed on as a raw pointer, and the native call's
			// unsigned result is returned unchanged.
			return DirectShowGraphManager.__waitForEvents(m_pGraphManager, handle.ToPointer());
		}

		public long GetPosition() {
			return DirectShowGraphManager.__getPosition(m_pGraphManager);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetPosition(long position) {
			return DirectShowGraphManager.__setPosition(m_pGraphManager, position);
		}

		public TimeSpan GetDuration() {
			// The native duration is treated as 100-nanosecond ticks. For example, 50,000,000
			// becomes a TimeSpan of five seconds.
			return TimeSpan.FromTicks(DirectShowGraphManager.__getDuration(m_pGraphManager));
		}

		public double GetPlaybackRate() {
			return DirectShowGraphManager.__getPlaybackRate(m_pGraphManager);
		}

		public int SetPlaybackRate(double rate) {
			// Turns the native boolean into an integer: 1 on success, 0 on failure.
			return DirectShowGraphManager.__setPlaybackRate(m_pGraphManager, rate) ? 1 : 0;
		}

		public double GetRenderFrameRate() {
			// Every metric getter asks for the render metrics object again on each call, then
			// reads a single value from it. Two getters called in a row may therefore see
			// different snapshots.
			return DirectShowGraphManager.__getFrameRateMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public int GetMissingFrames() {
			return DirectShowGraphManager.__getMissingFramesMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetVideoBitrate() {
			return DirectShowGraphManager.__getVideoBitrateMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetTargetFrameRate() {
			return DirectShowGraphManager.__getTargetFrameRateMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetReceivedFrameRate() {
			return DirectShowGraphManager.__getReceivedFrameRateMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public string GetVideoCodecName() {
			// The codec name arrives as a native BSTR owned by the caller.
			var pName = DirectShowGraphManager.__getVideoCodecNameMetric(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
			// The managed string has to be built before SysFreeString runs, because reading the
			// pointer afterwards would touch freed memory.
			var sName = new string(pName);
			DirectShowGraphManager.SysFreeString(pName);
			return sName;
		}

		public double GetCaptureJitter() {
			return DirectShowGraphManager.__getCaptureJitter(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetCaptureJitterPeak() {
			return DirectShowGraphManager.__getCaptureJitterPeak(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetHWDecodingStatus() {
			return DirectShowGraphManager.__isHWDecodingEnabled(m_pGraphManager);
		}

		public double GetTimestampAdjustment() {
			return DirectShowGraphManager.__getTimestampAdjustment(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetTimestampAdjustmentSpan() {
			return DirectShowGraphManager.__getTimestampAdjustmentSpan(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public int GetJitterBufferDuration() {
			return DirectShowGraphManager.__getJitterBufferDuration(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public double GetZoomLevel() {
			return DirectShowGraphManager.__getZoomLevel(m_pGraphManager);
		}

		public int GetRenderMargin() {
			return DirectShowGraphManager.__getRenderMargin(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public int GetRenderMarginMin() {
			return DirectShowGraphManager.__getRenderMarginMin(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		public int GetDroppedFrames() {
			return DirectShowGraphManager.__getDroppedFrames(DirectShowGraphManager.__getRenderMetrics(m_pGraphManager));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsBuffering() {
			return DirectShowGraphManager.__isBuffering(m_pGraphManager);
		}

		public int GetLogId() {
			return DirectShowGraphManager.__getLogId(m_pGraphManager);
		}

		/// <summary>
		/// Bridges native graph event notifications to the externally supplied delegate.
		/// </summary>
		private void GraphEventCallback(int evCode, int param1, int param2) {
			m_externalGraphEventCallback(evCode, param1, param2);
		}

		/// <summary>
		/// Dewarping is checked before stitching, so a configuration that sets both reports
		/// Dewarping. NotUsed is returned only when both sub-configurations are the shared "no"
		/// instances.
		/// </summary>
		private VideoTransformUsage GetVideoTransformUsage(
			VideoTransformConfiguration videoTransformConfiguration) {
			// Casting both sides to object forces a reference comparison against the NoDewarp
			// singleton, which bypasses any overloaded equality operator.
			if((object)videoTransformConfiguration.DewarpConfiguration !=
				(object)Telvonex.MediaEngine.Dewarp.DewarpConfiguration.NoDewarp) {
				return VideoTransformUsage.Dewarping;
			}

			if((object)videoTransformConfiguration.StitcherConfiguration !=
				(object)Telvonex.MediaEngine.Stitching.StitcherConfiguration.NoStitching) {
				return VideoTransformUsage.Stitching;
			}

			return VideoTransformUsage.NotUsed;
		}

		/// <summary>
		/// The native manager is freed only when disposing is true; the false path does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if(disposing) {
				DestroyGraphManager();
			}
		}

		public void Dispose() {
			// Frees the native manager, then tells the garbage collector that no finalization is
			// needed for this instance.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
