/*
 * Exposes read-only statistics for one stream and its playback, which IStreamController hands out
 * through its Metrics property. These cover frame rates, dropped and missing frame counts, render
 * margins, timestamp adjustment, bitrate, jitter and decoder details.
 */
using System.Text;

namespace Telvonex.MediaEngine
{
	/// <summary>
	/// Provides real-time information about stream and playback performance
	/// </summary>
	public interface IStreamMetricObtainer
	{
		double RenderFrameRate { get; }
		double ReceivedFrameRate { get; }
		double TargetFrameRate { get; }
		int DroppedFrames { get; }
		bool IsHardwareDecodingActive { get; }
		int MissingFrames { get; }
		int RenderMargin { get; }
		int RenderMarginMin { get; }
		string Encoding { get; }
		double TimestampAdjustment { get; }
		double TimestampAdjustmentSpan { get; }
		double VideoBitrate { get; }
		double CaptureJitter { get; }
		string DecodingDeviceDescription { get; }

	}
}
